/*
 * Accepts a date only if it lies within the current payroll year. The range starts at the
 * previous-year start date computed from the payroll settings' current year and ends at the
 * client's end-of-financial-year day. Dates just past that end are also accepted while the current
 * month and year match the end date's month and year, via InLastMonthOfCurrentPayrollYear. If
 * there are no payroll settings, every date passes.
 */
using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks to ensure the date is in the current payroll year.
    /// </summary>
    public class DateNotInCurrentPayrollYearRule : PropertyRule<DateTime>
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
            get { return ValidationCodes.JalviBex_PropertyValueInCurrentPayrollYear; }
        }

        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
		{
		    var payrollSettings = context.GetPayrollSettings<IPayrollSettingsValidationProjection>();
            if (payrollSettings == null)
            {
                return true;
            }

		    var preEndOfYearDate = DateUtility.PayrollPreviousYearStartDate(payrollSettings.CurrentYear);
		    var endOfFinancialYearDate = DateUtility.GetCurrentClientEndOfFinancialYearDayAU();

		    // Both bounds are inclusive. A date on or after the start passes if it is on or before
		    // the year end, or if it falls in the extra window checked by
		    // InLastMonthOfCurrentPayrollYear.
		    if (dateToCheck.Date.CompareTo(preEndOfYearDate.Date) >= 0 &&
                (dateToCheck.Date.CompareTo(endOfFinancialYearDate.Date) <= 0 || InLastMonthOfCurrentPayrollYear(dateToCheck, endOfFinancialYearDate)))
            {
                return true;
            }

		    return false;
		}

        /// <summary>
        /// Checks to ensure the date is in the last month of the current payroll year. This is for if we are currently processing
        /// the EOFY pay.
        /// </summary>
        public static bool InLastMonthOfCurrentPayrollYear(DateTime dateToCheck, DateTime endOfFinancialYearDate)
        {
            var currentDate = DateUtility.NowForServices();
            if (endOfFinancialYearDate.Month == currentDate.Month && endOfFinancialYearDate.Year == currentDate.Year)
            {
                // Example: with a year end of 30 June and the service clock in June of that year,
                // dates after 30 June up to 30 July pass.
                var endOfMonth = endOfFinancialYearDate.AddMonths(1);

                if (dateToCheck.Date.CompareTo(endOfFinancialYearDate) > 0 && dateToCheck.Date.CompareTo(endOfMonth) <= 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
