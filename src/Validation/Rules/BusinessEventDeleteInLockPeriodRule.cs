/*
 * Blocks deleting a business event dated before the company lock date, when lock periods are
 * switched on in company preferences.
 */
using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Outputs.Projections;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.API.Security;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class BusinessEventDeleteInLockPeriodRule : PropertyRule<DateTime>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.LockDateDeletionNotPermitted;

        public override bool Evaluate(IScopedDictionary context, DateTime dateOccurred)
        {
            var lockTransactions = false;
            var cp = context.GetCompanyPreferences();
            // Only the date part of the lock date is compared with the full dateOccurred. With a
            // lock date of the 10th, an event at 15:00 on the 9th fails, while events at 00:00 or
            // 09:00 on the 10th pass.
            if (cp.LockPeriods && cp.LockDate.HasValue && cp.LockDate.Value.Date.CompareTo(dateOccurred) > 0)
            {
                lockTransactions = true;
            }

            return !lockTransactions;
        }
    }
}
