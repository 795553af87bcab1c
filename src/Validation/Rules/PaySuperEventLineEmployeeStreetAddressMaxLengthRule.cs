/*
 * Limits the length of the street on the address of the employee projection linked to a super
 * event line. Evaluate looks up the projection in the scoped context by the line's
 * EmployeePaymentEventLineId. It returns true if the line, projection or address is null or Street
 * is blank, and otherwise returns StringMaxLengthRule's result for Street against maxLength.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeStreetAddressMaxLengthRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeeStreetAddressMaxLengthRule; }
        }

        public override Severity Severity
        {
            get { return Severity.RuleError; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine, int maxLength)
        {
            if (paySuperEventLine == null)
            {
                return true;
            }

            IPaySuperEmployeeProjection paySuperEmployeeProjection = context.GetPaySuperEmployeeProjectionById(paySuperEventLine.EmployeePaymentEventLineId);
            if (paySuperEmployeeProjection == null)
            {
                return true;
            }

            if (paySuperEmployeeProjection.Address == null)
            {
                return true;
            }

            // Only Street is measured, and blank or whitespace-only streets never reach the length
            // check, so this rule does not require a street to be present.
            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.Street))
            {
                return true;
            }

            return new StringMaxLengthRule().Evaluate(context, paySuperEmployeeProjection.Address.Street, maxLength);
        }
    }
}
