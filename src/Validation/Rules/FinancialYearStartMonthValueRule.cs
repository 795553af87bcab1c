/*
 * Checks that a month number falls between the conversion date's month and the last fiscal month
 * of the current fiscal year. Both of these come from the context's accounting properties.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class FinancialYearStartMonthValueRule : PropertyRule<int>
    {
        public override Huxley.API.ValidationCodes DefaultFailureCode => Huxley.API.ValidationCodes.AccountingSetupValidation_InvalidFinancialYearMonth;

        public override bool Evaluate([NotNull] IScopedDictionary context, int lastMonth)
        {
            var output = context.GetAccountingProperties();

            // Both endpoints are set to the first of their month, so the comparisons below are by
            // month only.
            var lastYear = new DateTime(output.CurrentFiscalYear, output.LastFiscalMonth, 1, 0, 0, 0, DateTimeKind.Unspecified);
            var startYear = new DateTime(output.ConvertDate.Year, output.ConvertDate.Month, 1, 0, 0, 0, DateTimeKind.Unspecified);

            // A span of twelve months or more covers every month, so any value passes.
            if (startYear.AddYears(1) <= lastYear)
            {
                return true;
            }

            // Steps one month at a time, including both ends. For example, a span from November
            // 2023 to February 2024 accepts 11, 12, 1 and 2. If the start is after the end, the
            // loop never runs and the rule fails.
            for (var date = startYear; date <= lastYear; date = date.AddMonths(1))
            {
                if (date.Month == lastMonth)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
