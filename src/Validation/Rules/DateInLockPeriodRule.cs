/*
 * Rejects dates that fall before the company's lock date and reports them as errors. The check
 * applies only when the company preferences enable period locking and a lock date is set;
 * otherwise every date passes.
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
    /// Checks to ensure the date is not in the lock period.
    /// </summary>
    public class DateInLockPeriodRule : PropertyRule<DateTime>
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
            get { return ValidationCodes.JalviBex_PropertyValueIsInLockedPeriod; }
        }

        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            var companyPreferences = context.GetCompanyPreferences<ICompanyPreferencesValidationProjection>();

            if (companyPreferences.LockPeriods)
            {
                var lockDate = companyPreferences.LockDate;
                if (lockDate != null)
                {
                    // The test is strictly before, on date parts only: with a lock date of 30
                    // June, 29 June fails but 30 June itself passes.
                    if (dateToCheck.Date.CompareTo(lockDate.Value.Date) < 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
