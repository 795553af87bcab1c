/*
 * Warns when the payroll category behind a pay superannuation event line is not one of the three
 * superannuation contribution types: mandatory employer, voluntary employer, or voluntary
 * employee. The lookup goes from the line to its super summary by EmployeePaymentEventLineId, then
 * from the summary's PayrollCategoryId to the payroll category.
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
    public class EmployeePaymentEventLinePayrollCategoryMustBeSuperRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeePaymentEventLinePayrollCategoryMustBeSuper;

        public override Severity Severity => Severity.Warning;

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine line)
        {
            if (line == null) return true;

            IPaySuperSummaryProjection paySuperSummaryProjection = context.GetSuperSummariesByLineId<IPaySuperSummaryProjection>(line.EmployeePaymentEventLineId);
            // A missing summary or category passes here; a missing summary is instead failed by
            // EmployeePaymentEventLineMustExistRule.
            if (paySuperSummaryProjection == null) return true;

            IPayrollCategoryProjection payrollCategory = context.GetPayrollCategoryById<IPayrollCategoryProjection>(paySuperSummaryProjection.PayrollCategoryId);
            if (payrollCategory == null) return true;

            // Any other category type fails the line.
            return (payrollCategory.Type == PayrollCategoryType.P_SuperannuationMandatoryEmployerContribution) ||
                      (payrollCategory.Type == PayrollCategoryType.P_SuperannuationVoluntaryEmployerContribution) || 
                      (payrollCategory.Type == PayrollCategoryType.P_SuperannuationVoluntaryEmployeeContribution);
        }
    }
}
