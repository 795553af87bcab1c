using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// The result return from the CreateAuthorisation method on the MSuper interface.
    /// </summary>
    public interface IMSuperCreateAuthorisationResult
    {
        #region *** Properties ***

        /// <summary>
        /// Gets or sets the AuthorisationId.
        /// </summary>
        string AuthorisationId { get; set; }
        /// <summary>
        /// Authorisation status as reported by MSuper.
        /// </summary>
        string Status { get; set; }
        /// <summary>
        /// Email address associated with the authorisation.
        /// </summary>
        string Email { get; set; }

        #endregion
    }
}
