// Stand-in for the platform's application-service request containers
// (VALNEVIK.Huxley.API.ApplicationServices.Container).
using System;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Entities.Notification;

namespace VALNEVIK.Huxley.API.ApplicationServices.Container
{
    /// <summary>A request to close the current financial year and start the next one.</summary>
    public interface IStartNewFinancialYearContainer
    {
        /// <summary>The last month (1-12) of the new financial year.</summary>
        int LastMonth { get; set; }
    }

    /// <summary>One invoice e-mail to queue.</summary>
    public interface IEmailDetails
    {
        IEmailMessage EmailMessage { get; set; }
        Guid Uid { get; set; }
        EmailResourceType ResourceType { get; set; }
        string DocumentNumber { get; set; }
        string FormTemplateName { get; set; }
        ContentDelivery ContentDelivery { get; set; }
        LayoutType LayoutType { get; set; }
        string AttachmentFileName { get; set; }
    }
}
