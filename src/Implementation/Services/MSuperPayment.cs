/*
 * Pairs a pay-superannuation event with the batch reference data used when submitting it for
 * payment.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperPayment : IMSuperPayment
    {
        public IPaySuperannuationEvent PaySuperannuationEvent { get; set; }

        public IPaySuperBatchReferenceData ReferenceData { get; set; }
    }
}
