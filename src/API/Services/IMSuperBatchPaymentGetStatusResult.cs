/*
 * Result type returned by IMSuperService.GetBatchStatus, carrying a list of refreshed batch
 * payment status entries.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IMSuperBatchPaymentGetStatusResult
    {
        #region *** Properties ***

        IList<IMSuperFetchBatchPaymentStatusResult> RefreshedBatchPaymentStatusList { get; set; }

        #endregion
    }
}
