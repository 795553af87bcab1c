using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// The result return from the MakePayment method on the MSuper interface.
    /// </summary>
    public interface IMSuperPaymentResult
    {
        #region *** Properties ***

        /// <summary>
        /// Gets or sets the BatchPaymentId.
        /// </summary>
        string BatchPaymentId { get; set; }
        /// <summary>
        /// Human-readable form of StatusCode.
        /// </summary>
        string StatusMessage { get; set; }
        /// <summary>
        /// Status code of the payment request as reported by MSuper.
        /// </summary>
        int StatusCode { get; set; }

        #endregion
    }
}
