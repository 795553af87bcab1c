/*
 * Builds a pay run payload from a send pay event operation, and adds qualifying earnings or
 * current employee pay data to an existing payload.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public interface IPayRunPayloadBuilder
    {
        PayRunPayload BuildPayRunPayload(SendPayEventBusinessOperation businessOperation);
        /// <summary>
        /// The cap flag defaults to false and the per-employee suppression map to null, so callers
        /// may pass only payload and categories.
        /// </summary>
        void AddQualifyingEarnings(PayRunPayload payload, IDictionary<int, IPayrollCategoryProjection> categoryDictionary, bool isSuperContributionsCapEnabled = false, IDictionary<int, QualifyingEarningsSuppression> qualifyingEarningsSuppressionByEmployeeId = null);
        void AddCurrentDataToPayload(PayRunPayload payload, IEnumerable<IEmployeePaymentTemplate> employeePayEvents, IDictionary<int, IPayrollCategoryProjection> categoryDictionary);
    }
}
