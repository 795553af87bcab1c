/*
 * Warns, rather than errors, when a date falls after the client's current day. The check runs only
 * for users whose preferences ask for a warning before recording post-dated transactions.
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
    /// Checks to ensure the date is not in the future.
    /// </summary>
    public class DateInFutureRule : PropertyRule<DateTime>
    {
        public override Severity Severity
        {
            get
            {
                return Severity.Warning;
            }
        }

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_DateInFuture; }
        }

        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            var userPreferences = context.GetCurrentUserPreferences<IUserPreferencesValidationProjection>();

            // If no preferences are available, or the preference is switched off, the check is
            // skipped and the date passes.
            if (userPreferences != null && userPreferences.WarnBeforeRecordingPostDatedTransactions)
            {
                var clientTime = context.GetClientTime();
                // The comparison is by day, so a later time today still passes and tomorrow fails.
                if (dateToCheck.Date.CompareTo(clientTime.Date) > 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
