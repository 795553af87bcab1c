/*
 * Enforces a maximum length on the email in the address of the employee projection tied to a super
 * event line. The projection comes from the scoped context, keyed by the line's
 * EmployeePaymentEventLineId. A null line, projection or address, or a blank email, ends
 * evaluation with true. Any other email is measured by StringMaxLengthRule against the maxLength
 * argument.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeEmailMaxLengthRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeeEmailMaxLengthRule; }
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

            // Address must be checked before Email is read, or a projection without an address
            // would throw a NullReferenceException.
            if (paySuperEmployeeProjection.Address == null)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.Email))
            {
                return true;
            }

            return new StringMaxLengthRule().Evaluate(context, paySuperEmployeeProjection.Address.Email, maxLength);
        }
    }
}
