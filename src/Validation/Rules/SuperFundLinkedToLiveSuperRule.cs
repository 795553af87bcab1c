/*
 * Warns when a pay superannuation event line's super summary names a super fund but has no super
 * product name. The line is matched to its summary by EmployeePaymentEventLineId, and a missing
 * summary passes.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class SuperFundLinkedToLiveSuperRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.SuperFundNotLinkedToLiveSuper;

        public override Severity Severity => Severity.Warning;

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine)
        {
            if (paySuperEventLine == null) return true;

            IPaySuperSummaryProjection paySuperSummaryProjection = context.GetSuperSummariesByLineId<IPaySuperSummaryProjection>(paySuperEventLine.EmployeePaymentEventLineId);
            if (paySuperSummaryProjection == null) return true;

            // Summaries with SuperannuationFundId 0, or with FundType 1, pass without their
            // product name being checked.
            if (paySuperSummaryProjection.SuperannuationFundId == 0) return true;

            if (paySuperSummaryProjection.FundType == 1) return true;

            // Otherwise a null or empty SuperProductName fails the line; for example, fund 7 of
            // type 2 with an empty name fails.
            return !string.IsNullOrEmpty(paySuperSummaryProjection.SuperProductName);
        }
    }
}
