using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// The result returned from the VerifyAuthorisation method on the IMSuperService interface.
    /// </summary>
    public interface IMSuperVerifyAuthorisationResult
    {
        #region *** Properties ***

        /// <summary>
        /// Gets or sets the BatchPaymentStatus.
        /// </summary>
        string BatchPaymentStatus { get; set; }
        int BatchPaymentStatusCode { get; set; }

        #endregion
    }
}
