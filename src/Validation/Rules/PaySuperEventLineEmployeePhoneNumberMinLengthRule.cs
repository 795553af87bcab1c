/*
 * Applies a minimum length to Phone01 on the address of the employee projection linked to a super
 * event line. The projection is looked up in the scoped context by the line's
 * EmployeePaymentEventLineId. A null line, projection or address, or a blank Phone01, returns
 * true. Any other value is checked by StringMinLengthRule against minLength.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeePhoneNumberMinLengthRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeePhoneNumberMinLengthRule; }
        }

        public override Severity Severity
        {
            get { return Severity.RuleError; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine, int minLength)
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

            // Whitespace-only values such as "  " also return true here, so they are never
            // measured against minLength. Spaces inside a non-blank number are counted as given.
            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.Phone01))
            {
                return true;
            }

            return new StringMinLengthRule().Evaluate(context, paySuperEmployeeProjection.Address.Phone01, minLength);
        }
    }
}
