/*
 * Warns when a payment template's lump sum E lines add up to less than 1200, for a pay run paid
 * before a fixed exemption date. Evaluate finds payroll categories whose Stp2Category is
 * US_LUMP_SUM_E and collects the hourly-wages lines and ordinary lines that point at those
 * categories. It passes if the context has no pay run, if every such line is zero, or if the pay
 * run's payment date is on or after the exemption date. Otherwise it compares the total with the
 * minimum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmployeePaymentTemplateLumpSumETotalAmountUnderLimitRule : ObjectRule<IEmployeePaymentTemplate>
    {
        private const decimal LumpSumEMinimumAmount = 1200;
        private static readonly DateTime LumpSumEExemptionDate = DateUtility.GetStartOfFinancialYear(2026, 6);

        public override Severity Severity => Severity.Warning;

        public override ValidationCodes DefaultFailureCode => ValidationCodes.RuleCodeEmployeePaymentTemplateLumpSumETotalAmountMinimumLimitWarning;

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            if (!context.IsDefined(ScopedValues.PayRun) || context.GetPayRun() == null)
            {
                return true;
            }

            var lumpSumEpayrollCategoryIds = context.GetPayrollCategories()
                .Where(category => category.Value.Stp2Category == STPCategory.US_LUMP_SUM_E)
                .Select(s => s.Key);

            // The combined sequence is lazy, so the zero check and the sum each re-read the
            // template lines and category ids.
            var lumpSumELines =
                GetHourlyLumpSumELines(employeePaymentTemplate.Lines, lumpSumEpayrollCategoryIds)
                    .Concat(GetSalaryLumpSumELines(employeePaymentTemplate.Lines, lumpSumEpayrollCategoryIds));

            // All over an empty sequence is true, so a template with no lump sum E lines passes
            // here.
            if (AreAllLumpSumELineAmountsZero(lumpSumELines))
            {
                return true;
            }

            if (context.GetPayRun().PaymentDate >= LumpSumEExemptionDate)
            {
                return true;
            }

            // Lines of 500 and 600 sum to 1100, below 1200, so the warning is raised; lines of 700
            // and 500 reach exactly 1200 and pass.
            return IsSumOfAllLumpSumELinesAboveOrEqualMinimumAmount(lumpSumELines);
        }

        private IEnumerable<IEmployeePaymentTemplateFinancialLine> GetHourlyLumpSumELines(
            IEnumerable<IEmployeePaymentTemplateLineBase> lines, IEnumerable<int> lumpSumEpayrollCategoryIds)
        {
            return lines.OfType<IEmployeePaymentTemplateHourlyWagesLine>()
                .Where(line => lumpSumEpayrollCategoryIds.Contains(line.HourlyWagesPayrollCategoryId));
        }

        private IEnumerable<IEmployeePaymentTemplateFinancialLine> GetSalaryLumpSumELines(
            IEnumerable<IEmployeePaymentTemplateLineBase> lines, IEnumerable<int> lumpSumEpayrollCategoryIds)
        {
            return lines.OfType<IEmployeePaymentTemplateLine>()
                .Where(line => lumpSumEpayrollCategoryIds.Contains(line.PayrollCategoryId));
        }

        private static bool AreAllLumpSumELineAmountsZero(IEnumerable<IEmployeePaymentTemplateFinancialLine> lines)
        {
            return lines.All(line => line.Amount.Value == 0);
        }

        private static bool IsSumOfAllLumpSumELinesAboveOrEqualMinimumAmount(
            IEnumerable<IEmployeePaymentTemplateFinancialLine> lines)
        {
            return lines.Sum(line => line.Amount.Value) >= LumpSumEMinimumAmount;
        }
    }
}
