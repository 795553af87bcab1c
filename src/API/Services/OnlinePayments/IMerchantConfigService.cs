using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services.OnlinePayments
{
    /// <summary>
    /// Reads the online payment settings for invoices.
    /// </summary>
    public interface IMerchantConfigService
    {
        /// <summary>
        /// Get Online Payments Settings
        /// </summary>
        /// <param name="businessOperation">business operation</param>
        /// <returns>The operation with the value set</returns>
        IBusinessOperation GetOnlinePaymentSettings(OnlinePaymentSettingsRequestBusinessOperation businessOperation);

        /// <summary>
        /// Get Invoice Controls
        /// </summary>
        /// <param name="businessOperation">business operation</param>
        /// <returns>The operation with the value set</returns>
        IBusinessOperation GetInvoiceControls(InvoiceControlsRequestBusinessOperation businessOperation);
    }
}
