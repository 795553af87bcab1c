// Stand-in for the platform's application-service request containers
// (VALNEVIK.Huxley.ApplicationServices.Container.API).
using VALNEVIK.Huxley.API.Enums.OnlinePayments;

namespace VALNEVIK.Huxley.ApplicationServices.Container.API
{
    /// <summary>A financial year as a request names it.</summary>
    public class FinancialYearInfo
    {
    }

    /// <summary>A request to roll the company file back into the financial year before.</summary>
    public interface IRollbackFinancialYearContainer
    {
        FinancialYearInfo CurrentYear { get; set; }
    }

    /// <summary>Where payment information was found, and a message saying so.</summary>
    public interface IPaymentIdentificationReason
    {
        PaymentResourceType ResourceType { get; set; }
        string ResourceId { get; set; }
        string Message { get; set; }
    }

    /// <summary>An e-mail to send straight through the mail service.</summary>
    public interface IEmailContainer
    {
        IEmailMessage EmailMessage { get; set; }
    }

    public interface IEmailMessage : VALNEVIK.Huxley.API.ApplicationServices.Notification.IEmailMessage
    {
    }
}
