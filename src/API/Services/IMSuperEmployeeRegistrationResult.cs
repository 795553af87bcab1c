using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Projections.PayrollAU;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// The MSuper service result for updating multiple employee details.
    /// </summary>
    public interface IMSuperEmployeeRegistrationResult
    {
        #region *** Properties ***

        /// <summary>
        /// The registered employee list result.
        /// </summary>
        IEnumerable<ILiveCardRegistrationProjection> RegisteredEmployeeList { get; set; }

        #endregion
    }
}
