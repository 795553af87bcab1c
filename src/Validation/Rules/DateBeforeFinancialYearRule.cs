using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks to ensure the date is not before the start of the current financial year.
    /// </summary>
    public class DateBeforeFinancialYearRule : DateBeforeFinancialYearRuleBase<DateTime>
    {
        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            var accountingProperties = context.GetAccountingProperties<IAccountingPropertiesValidationProjection>();

            // The first day of the financial year passes; only earlier days fail.
            if (dateToCheck.Date.CompareTo(accountingProperties.StartOfFinancialYear.Date) < 0)
            {
                // The failure code is chosen by the base class before returning, so the message
                // can vary with the entitlement in context.
                SetDateOccurredErrorCodeBaseOnEntitlement(context);
                return false;
            }

            return true;
        }
    }
}
