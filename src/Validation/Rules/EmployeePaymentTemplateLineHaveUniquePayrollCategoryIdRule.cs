/*
 * Fails when a payment template repeats a payroll category id within one kind of line. Lines are
 * grouped by interface with OfType, and AllUnique requires each group's ids to be distinct. The
 * nine group checks are joined with &&, so evaluation stops at the first group that has a repeat.
 */
using System.Linq;
using BrightSword.SwissKnife;
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmployeePaymentTemplateLineHaveUniquePayrollCategoryIdRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeePaymentTemplateLineHaveUniquePayrollCategoryId;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate value)
        {
            // A template with no lines passes.
            if (value.Lines == null)
            {
                return true;
            }

            // Each group is checked on its own, so uniqueness is required only among lines of the
            // same interface. For example, two deduction lines that both name category 12 fail the
            // deduction check. The first group reads PayrollCategoryId from every line
            // implementing the general line interface.
            return value.Lines.OfType<IEmployeePaymentTemplateLine>().Select(l => l.PayrollCategoryId).AllUnique()
                   && value.Lines.OfType<IEmployeePaymentTemplateHourlyWagesLine>().Select(l => l.HourlyWagesPayrollCategoryId).AllUnique()
                   && value.Lines.OfType<IEmployeePaymentTemplateEntitlementLine>().Select(l => l.EntitlementPayrollCategoryId).AllUnique()
                   && value.Lines.OfType<IEmployeePaymentTemplateExpenseLine>().Select(l => l.ExpensePayrollCategoryId).AllUnique()
                   && value.Lines.OfType<IEmployeePaymentTemplateDeductionLine>().Select(l => l.DeductionPayrollCategoryId).AllUnique()
                   && value.Lines.OfType<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>().Select(l => l.SuperannuationDeductionBeforeTaxPayrollCategoryId).AllUnique()
                   && value.Lines.OfType<IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>().Select(l => l.SuperannuationDeductionAfterTaxPayrollCategoryId).AllUnique()
                   && value.Lines.OfType<IEmployeePaymentTemplateSuperannuationExpenseLine>().Select(l => l.SuperannuationExpensePayrollCategoryId).AllUnique()
                   && value.Lines.OfType<IEmployeePaymentTemplateTaxLine>().Select(l => l.TaxPayrollCategoryId).AllUnique();
        }
    }
}
