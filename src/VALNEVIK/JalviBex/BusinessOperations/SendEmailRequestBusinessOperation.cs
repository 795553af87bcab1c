using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ApplicationServices.Container.API;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks to send an e-mail of a company file straight through the mail service.
    /// </summary>
    public class SendEmailRequestBusinessOperation : IBusinessOperation
    {
        public SendEmailRequestBusinessOperation(IEmailContainer emailContainer, Guid companyFileDataFileGuid)
        {
            EmailContainer = emailContainer;
            CompanyFileDataFileGuid = companyFileDataFileGuid;
        }

        public IEmailContainer EmailContainer { get; }

        public Guid CompanyFileDataFileGuid { get; }
    }
}
