/*
 * Warns when the employee's first name fails StringMaxLengthRule for the maxLength argument
 * supplied with the rule. The employee is found through the context by the line's
 * EmployeePaymentEventLineId. A null line passes, and so does an employee that cannot be found.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeFirstNameMaxLengthRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeFirstNameMaxLengthError; }
        }

        public override Severity Severity
        {
            get { return Severity.Warning; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine, int maxLength)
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

            // A missing or blank first name passes here. Its presence is checked by
            // PaySuperEventLineEmployeeHasFirstNameRule, so a blank name produces one warning from
            // that rule and none from this one.
            if (string.IsNullOrWhiteSpace(paySuperEmployee.FirstName))
            {
                return true;
            }

            // A new StringMaxLengthRule is created on each call. The same context is passed
            // through, and its result is returned unchanged.
            return new StringMaxLengthRule().Evaluate(context, paySuperEmployee.FirstName, maxLength);
        }
    }
}
