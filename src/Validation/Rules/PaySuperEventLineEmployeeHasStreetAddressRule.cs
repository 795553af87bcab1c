/*
 * Warns when the employee's address has no non-blank Street value. A null line passes, as does an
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
    public class PaySuperEventLineEmployeeHasStreetAddressRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeHasNoStreetAddressError; }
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

            // This guard keeps Address.Street from being read on a null address. Returning true
            // means a missing address is not also reported as a missing street.
            if (paySuperEmployee.Address == null)
            {
                return true;
            }

            // A Street of "" or "   " fails, and any other text passes.
            return !string.IsNullOrWhiteSpace(paySuperEmployee.Address.Street);
        }
    }
}
