/*
 * Limits the length of Phone01, the phone value on the address of the employee projection linked
 * to a super event line. Evaluate fetches the projection from the scoped context using the line's
 * EmployeePaymentEventLineId. It returns true when the line, projection or address is null or
 * Phone01 is blank, and otherwise returns StringMaxLengthRule's result for Phone01 against
 * maxLength.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeePhoneNumberMaxLengthRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeePhoneNumberMaxLengthRule; }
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

            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.Phone01))
            {
                return true;
            }

            // Only Phone01 is measured, and it is passed as stored, so any spaces or punctuation
            // in it count toward the length.
            return new StringMaxLengthRule().Evaluate(context, paySuperEmployeeProjection.Address.Phone01, maxLength);
        }
    }
}
