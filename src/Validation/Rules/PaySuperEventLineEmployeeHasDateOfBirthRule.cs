/*
 * Warns when the employee behind an event line has no date of birth. The employee is resolved from
 * the context by EmployeePaymentEventLineId. A null line passes, and so does an employee the
 * context cannot find.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeHasDateOfBirthRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeHasNoDateOfBirthError; }
        }

        public override Severity Severity
        {
            get { return VALNEVIK.Huxley.API.Core.Validation.Severity.Warning; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine)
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

            // Only presence is tested. The age itself is judged by
            // PaySuperEventLineEmployeeIsTooYoungRule, which passes employees without a date of
            // birth, so a missing date warns only here.
            return paySuperEmployee.DateOfBirth.HasValue;
        }
    }
}
