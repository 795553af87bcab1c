/*
 * Raises a message when a date falls after the end of the current AU payroll year. It repeats the
 * payroll-year check of the combined future-date rule, without the future-date condition.
 */
using System;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class DateInNextPayrollYearRule : PropertyRule<DateTime>
    {
        public override Severity Severity
        {
            get
            {
                return Severity.Message;
            }
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.DateNotInNextPayrollYearAU;

        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            var payrollSettings = context.GetPayrollSettings<IPayrollSettingsValidationProjection>();
            // Without payroll settings the check is skipped and the date passes.
            if (payrollSettings == null)
            {
                return true;
            }
            
            var endOfCurrentPayrollYear = DateUtility.GetCurrentClientEndOfFinancialYearDayAU();
            // Dates are compared by day only, and the end day itself passes; any later day fails.
            if (dateToCheck.Date.CompareTo(endOfCurrentPayrollYear.Date) <= 0)
            {
                return true;
            }

            // not in current payroll year
            return false;
        }
    }
}
