namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// The MSuper service result for registering a SuperFund.
    /// </summary>
    public interface IMSuperFundRegistrationResult
    {
        #region *** Properties ***

        /// <summary>
        /// The SuperFund identifier.
        /// </summary>
        string SuperFundIdentifier { get; set; }

        #endregion
    }
}
