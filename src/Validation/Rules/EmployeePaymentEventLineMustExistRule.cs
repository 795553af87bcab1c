/*
 * Warns when a pay superannuation event line does not match the live super summary for its
 * employee payment event line. The summary is found by EmployeePaymentEventLineId. A missing
 * summary fails, and otherwise the line passes only when its IsReversal flag equals the summary's
 * IsLiabilityPaid.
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
    public class EmployeePaymentEventLineMustExistRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.PaySuperEventLineEmployeePaymentEventLineMustMatchStatusOnLiveSuper;

        public override Severity Severity => Severity.Warning;

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine line)
        {
            if (line == null) return true;

            IPaySuperSummaryProjection paySuperSummaryProjection = context.GetSuperSummariesByLineId<IPaySuperSummaryProjection>(line.EmployeePaymentEventLineId);
            // Unlike the other super line rules in this folder, a missing summary here is a
            // failure, not a pass.
            if (paySuperSummaryProjection == null) return false;

            return line.IsReversal == paySuperSummaryProjection.IsLiabilityPaid;
        }
    }
}
