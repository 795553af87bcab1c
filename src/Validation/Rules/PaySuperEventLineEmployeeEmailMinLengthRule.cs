/*
 * Enforces a minimum length on the email in the address of the employee projection linked to a
 * super event line. It follows the same lookup and null checks as the maximum-length email rule
 * but delegates to StringMinLengthRule. Evaluate looks up the projection in the scoped context by
 * the line's EmployeePaymentEventLineId and returns true when the line, projection or address is
 * null.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeEmailMinLengthRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeeEmailMinLengthRule; }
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

            // Blank or whitespace-only emails return true before the minimum is applied, so this
            // rule cannot require an email to be present. Only non-blank values are measured
            // against minLength.
            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.Email))
            {
                return true;
            }

            return new StringMinLengthRule().Evaluate(context, paySuperEmployeeProjection.Address.Email, minLength);
        }
    }
}
