/*
 * Fails with RolloverReversalMustBeEmpty when the accounting properties record a rollover reversal
 * date.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class FinancialYearNotRolledBackRule : PropertyRule<FinancialYearInfo>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.RolloverReversalMustBeEmpty;

        public override bool Evaluate(IScopedDictionary context, FinancialYearInfo value)
        {
            var accountingProperties = context.GetAccountingProperties();
            // The FinancialYearInfo argument is not read; only the presence of
            // RolloverReversalDate decides the result.
            return accountingProperties.RolloverReversalDate.HasValue == false;
        }
    }
}
