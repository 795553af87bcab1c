/*
 * Raises a message for a past date inside the current AU financial year, but only for companies
 * registered for STP. The check uses the client's current time taken from DateUtility.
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
    public class DateInPastAndInCurrentFinancialYearRule : PropertyRule<DateTime>
    {
        public override Severity Severity
        {
            get
            {
                return Severity.Message;
            }
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.DateInPastAndFinancialYear;

        public override bool Evaluate(IScopedDictionary context, DateTime dateToCheck)
        {
            var companyPreferences = context.GetCompanyPreferences<ICompanyPreferencesProjection>();
            var clientTime = DateUtility.NowForClient.Invoke();

            // Passes whenever the company is not STP registered. Otherwise it fails exactly when
            // IsPastDateInCurrentFinancialYearAU returns true for this date and the client time.
            return !companyPreferences.IsStpRegistered 
                || !DateUtility.IsPastDateInCurrentFinancialYearAU(dateToCheck, clientTime);
        }
    }
}
