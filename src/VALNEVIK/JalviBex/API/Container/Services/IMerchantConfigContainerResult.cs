using VALNEVIK.Huxley.API.ApplicationServices.OnlinePayments;
using VALNEVIK.Huxley.API.Entities.MerchantConfig;

namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// What the merchant-config service answered: the online-payment settings or the invoice controls.
    /// </summary>
    public interface IMerchantConfigContainerResult : IOnlinePaymentSettingsResult, IInvoiceControlsResult
    {
    }
}
