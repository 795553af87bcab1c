/*
 * Input to IMSuperService.CreateBatchPayment, pairing a superannuation payment event with its
 * batch reference data.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IMSuperPayment
    {
        #region *** Properties ***

        IPaySuperannuationEvent PaySuperannuationEvent { get; set; }
        IPaySuperBatchReferenceData ReferenceData { get; set; }

        #endregion
    }
}
