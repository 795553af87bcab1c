/*
 * Rejects any date whose calendar day falls before the company's conversion date, which is read
 * from the accounting properties in the validation context, and reports the failure as an error.
 * Only the date parts are compared, so the time of day on either value never affects the outcome.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks to ensure the date is not before the conversion month.
    /// </summary>
    public class DateBeforeConversionMonthRule : PropertyRule<DateTime>
    {
        public override Severity Severity
        {
            get
            {
                return Severity.Error;
            }
        }

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_PropertyValueBeforeConversionMonth; }
        }

        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            var accountingProperties = context.GetAccountingProperties<IAccountingPropertiesValidationProjection>();

            // Example: with a conversion date of 1 March, 28 February fails, while 1 March at any
            // time of day passes.
            if (dateToCheck.Date.CompareTo(accountingProperties.ConvertDate.Date) < 0)
            {
                return false;
            }

            return true;
        }
    }
}
