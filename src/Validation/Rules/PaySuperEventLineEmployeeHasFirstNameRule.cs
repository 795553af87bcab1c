/*
 * Warns when the employee resolved from the context for an event line has a null, empty or
 * whitespace-only first name. A null line passes, and so does an employee the context does not
 * hold.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeHasFirstNameRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeHasNoFirstNameError; }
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

            // Whitespace counts as missing, so a first name of "  " fails. Length is left to
            // PaySuperEventLineEmployeeFirstNameMaxLengthRule, which skips blank names, so only
            // one of the two rules fires for a blank value.
            return !string.IsNullOrWhiteSpace(paySuperEmployee.FirstName);
        }
    }
}
