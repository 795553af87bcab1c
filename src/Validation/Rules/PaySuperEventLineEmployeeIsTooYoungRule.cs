/*
 * Warns when the employee's age is below the minimumAge argument. The age is computed by
 * DateUtility.GetAge from the date of birth and DateUtility.NowForServices(). A missing line,
 * employee or date of birth passes.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeIsTooYoungRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeIsTooYoungError; }
        }

        public override Severity Severity
        {
            get { return Severity.Warning; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine, int minimumAge)
        {
            if(paySuperEventLine == null)
            {
                return true;
            }

            var paySuperEmployee = context.GetPaySuperEmployeeProjectionById(paySuperEventLine.EmployeePaymentEventLineId);
            if (paySuperEmployee == null)
            {
                return true;
            }

            // Without a date of birth there is no age to test. The missing date itself is reported
            // by PaySuperEventLineEmployeeHasDateOfBirthRule.
            if (!paySuperEmployee.DateOfBirth.HasValue)
            {
                return true;
            }

            // An age equal to the minimum passes. For example, with minimumAge 18, an employee
            // GetAge reports as 18 passes and one reported as 17 fails. The reference time comes
            // from NowForServices, so the same employee can start passing as time moves on.
            return DateUtility.GetAge(paySuperEmployee.DateOfBirth.Value, DateUtility.NowForServices()) >= minimumAge;
        }
    }
}
