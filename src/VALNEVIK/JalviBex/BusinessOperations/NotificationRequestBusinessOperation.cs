using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks to queue e-mails and SMS messages (invoices, reminders) of a company file.
    /// </summary>
    public class NotificationRequestBusinessOperation : IBusinessOperation
    {
        public NotificationRequestBusinessOperation(Guid companyFileDataFileGuid, IList<INotificationDetails> notificationDetails)
        {
            CompanyFileDataFileGuid = companyFileDataFileGuid;
            NotificationDetails = notificationDetails;
        }

        public Guid CompanyFileDataFileGuid { get; }

        public IList<INotificationDetails> NotificationDetails { get; }
    }
}
