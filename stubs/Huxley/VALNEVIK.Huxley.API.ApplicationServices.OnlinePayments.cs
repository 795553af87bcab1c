// Stand-in for the platform's online-payment results (VALNEVIK.Huxley.API.ApplicationServices.OnlinePayments).
using VALNEVIK.Huxley.API.Enums.OnlinePayments;

namespace VALNEVIK.Huxley.API.ApplicationServices.OnlinePayments
{
    public interface IOnlinePaymentSettingsResult
    {
        OnlinePaymentsRegistrationStatus OnlinePaymentsRegistrationStatus { get; set; }
        bool OipMerchantDefault { get; set; }
        bool? OipBpayMerchantDefault { get; set; }
        CustomerPaymentSurchargingRegistrationStatus SurchargeDefault { get; set; }
        T2pApplicationStatusType T2pApplicationStatus { get; set; }
    }
}
