/*
 * Raises a message-level warning for a date that is both in the future and past the end of the
 * current AU payroll year. The future-date part applies only when the user has asked to be warned
 * about post-dated transactions.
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
    public class DateInFutureAndInNextPayrollYearRule : PropertyRule<DateTime>
    {
        public override Severity Severity
        {
            get
            {
                return Severity.Message;
            }
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.DateNotFutureAndNotInNextPayrollYearAU;

        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            // Fails only when both helpers fail, so a future date still inside the current payroll
            // year passes.
            return IsDateValid(context, dateToCheck) 
                || IsInCurrentPayrollYear(context, dateToCheck);
        }

        private bool IsDateValid(IScopedDictionary context, DateTime dateToCheck)
        {
            var userPreferences = context.GetCurrentUserPreferences<IUserPreferencesValidationProjection>();
            // With no preferences, or with the warning turned off, every date counts as valid
            // here.
            if (userPreferences != null && userPreferences.WarnBeforeRecordingPostDatedTransactions)
            {
                var clientTime = context.GetClientTime();
                // Compares the date against the client's current day, so a later time on today
                // still counts as today.
                if (dateToCheck.Date.CompareTo(clientTime.Date) > 0)
                {
                    // In the future
                    return false;
                }
            }
            
            return true;
        }
        
        private bool IsInCurrentPayrollYear(IScopedDictionary context, DateTime dateToCheck)
        {
            var payrollSettings = context.GetPayrollSettings<IPayrollSettingsValidationProjection>();

            // Without payroll settings the date counts as inside the current year, so the whole
            // rule passes.
            if (payrollSettings == null)
            {
                return true;
            }

            var endOfCurrentPayrollYear = DateUtility.GetCurrentClientEndOfFinancialYearDayAU();
            // The end day itself counts as inside the current payroll year.
            if (dateToCheck.Date.CompareTo(endOfCurrentPayrollYear.Date) <= 0)
            {
                return true;
            }

            // not in current payroll year
            return false;
        }
    }
}
