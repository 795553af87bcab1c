/*
 * Limits the length of the City value on the address of the employee projection linked to a super
 * event line, and reports it under the suburb failure code. The projection is looked up in the
 * scoped context by the line's EmployeePaymentEventLineId. A null line, projection or address, or
 * a blank City, returns true. Any other City is measured by StringMaxLengthRule against maxLength.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeSuburbMaxLengthRule : ObjectRule<IPaySuperannuationEventLine, int>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeeSuburbMaxLengthRule; }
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

            // City is the only address field read here, and a blank value is skipped rather than
            // measured.
            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.City))
            {
                return true;
            }

            return new StringMaxLengthRule().Evaluate(context, paySuperEmployeeProjection.Address.City, maxLength);
        }
    }
}
