// Stand-in for the platform's online-payment enums (VALNEVIK.Huxley.API.Enums.OnlinePayments).
namespace VALNEVIK.Huxley.API.Enums.OnlinePayments
{
    public enum OnlinePaymentsRegistrationStatus
    {
        NotApplied,
        Declined,
        InReview,
        ProductActive,
        ProductInactive
    }

    public enum CustomerPaymentSurchargingRegistrationStatus
    {
        NotSignedUpForStripe,
        NotApplied,
        ApplySurcharge,
        NeverApply
    }

    public enum T2pApplicationStatusType
    {
        None,
        NA,
        Verified,
        InReview,
        Declined
    }

    /// <summary>What a payment-information rule looks for; rules name it in configuration.</summary>
    public enum TargetType
    {
        Undefined,
        AccountNumber
    }

    public enum PaymentResourceType
    {
        InvoiceComment,
        EmailContent,
        TemplateContent
    }

    public enum PaymentIdentificationStatus
    {
        Pass,
        Fail,
        Error
    }
}
