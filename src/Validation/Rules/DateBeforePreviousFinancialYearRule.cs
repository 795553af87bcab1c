/*
 * Rejects, as a hard error, any date earlier than the start of the previous financial year. That
 * start is taken as one year before the start of the current financial year in the context's
 * accounting properties.
 */
using System;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class DateBeforePreviousFinancialYearRule : PropertyRule<DateTime>
    {
        public override Severity Severity
        {
            get
            {
                return Severity.ErrorHard;
            }
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.DateBeforePreviousFinYear;

        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            var accountingProperties = context.GetAccountingProperties<IAccountingPropertiesValidationProjection>();
            var startOfFinancialYear = accountingProperties.StartOfFinancialYear;
            var startOfLastFinancialYear = startOfFinancialYear.AddYears(-1);
            // Only the date parts are compared, so times of day are ignored. For example, if the
            // current year starts on 1 July, any date before 1 July of the year before fails, and
            // that day itself passes.
            if (dateToCheck.Date.CompareTo(startOfLastFinancialYear.Date) < 0)
            {
                return false;
            }

            return true;
        }
    }
}
