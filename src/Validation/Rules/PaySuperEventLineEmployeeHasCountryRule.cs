/*
 * Warns when the employee's address has no country. A blank country is still accepted when the
 * state is one that StatesOfAustraliaResourceHelper.IsStateValid accepts. A null line, an unknown
 * employee and a missing address all pass, leaving the missing address to
 * PaySuperEventLineEmployeeAddressRequiredRule.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeHasCountryRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.PaySuperEventLineEmployeeHasNoCountryError; }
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

            if (paySuperEmployee.Address == null)
            {
                return true;
            }

            // Example: a blank Country with a State that IsStateValid accepts returns true here. A
            // blank Country with a blank State, or with a state the helper rejects, falls through
            // to the final test and fails.
            if (string.IsNullOrWhiteSpace(paySuperEmployee.Address.Country))
            {
                if (!string.IsNullOrWhiteSpace(paySuperEmployee.Address.State))
                {
                    if (StatesOfAustraliaResourceHelper.IsStateValid(paySuperEmployee.Address.State))
                    {
                        return true;
                    }
                }
            }

            // This is reached either with a non-blank country, which passes, or with a blank
            // country whose state exception did not apply, which fails.
            return !string.IsNullOrWhiteSpace(paySuperEmployee.Address.Country);
        }
    }
}
