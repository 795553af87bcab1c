/*
 * Checks that the card identifier on the employee projection linked to a super event line fits
 * within a maximum length that the caller supplies. Evaluate looks up the projection in the scoped
 * context by the line's EmployeePaymentEventLineId. It returns true early when the line, the
 * projection or the identifier is absent or blank, and otherwise returns StringMaxLengthRule's
 * result for the identifier.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeCardIdentifierMaxLengthRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeeCardIdentifierMaxLengthRule; }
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

            // A whitespace-only identifier such as "   " is skipped here, so the length limit
            // applies only to identifiers with visible characters.
            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.CardIdentifier))
            {
                return true;
            }

            return new StringMaxLengthRule().Evaluate(context, paySuperEmployeeProjection.CardIdentifier, maxLength);
        }
    }
}
