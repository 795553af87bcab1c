/*
 * Ties a financial year check to the accounting properties' last rollover date, failing with
 * LastRolloverDateMustBeEmpty.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class FinancialYearNeverClosedRule : PropertyRule<FinancialYearInfo>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.LastRolloverDateMustBeEmpty;

        public override bool Evaluate(IScopedDictionary context, FinancialYearInfo value)
        {
            var accountingProperties = context.GetAccountingProperties();
            // The value argument is never read; the rule passes only when LastRolloverDate has a
            // value.
            return accountingProperties.LastRolloverDate.HasValue;
        }
    }
}
