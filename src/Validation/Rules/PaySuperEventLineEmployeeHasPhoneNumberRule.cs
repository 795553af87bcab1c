/*
 * Warns when the employee's address has no non-blank Phone01 value. A null line passes, as does an
 * employee not found in the context. An employee without an address also passes, leaving that case
 * to PaySuperEventLineEmployeeAddressRequiredRule.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeHasPhoneNumberRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeHasNoPhoneNumberError; }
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

            // Without this guard, Address.Phone01 would be read on a null address. Passing here
            // keeps a missing address from also being reported as a missing phone number.
            if (paySuperEmployee.Address == null)
            {
                return true;
            }

            // Only Phone01 is checked, and a value of "" or " " fails.
            return !string.IsNullOrWhiteSpace(paySuperEmployee.Address.Phone01);
        }
    }
}
