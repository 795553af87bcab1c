/*
 * Checks that the country on the address of the employee projection linked to a super event line
 * is one that CountryResourceHelper accepts. Evaluate looks up the projection in the scoped
 * context by the line's EmployeePaymentEventLineId. It then checks the line, projection, address
 * and country in turn, and returns true at the first one that is null or, for the country, blank.
 * Only a non-blank country reaches the helper.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeCountryMustMatchRule : ObjectRule<IPaySuperannuationEventLine>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeeCountryMustMatchRule; }
        }

        public override Severity Severity
        {
            get { return Severity.RuleError; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine)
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

            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.Country))
            {
                return true;
            }

            // The helper's answer is returned unchanged, and no other check is applied to the
            // country here.
            return CountryResourceHelper.IsCountryValid(paySuperEmployeeProjection.Address.Country);
        }
    }
}
