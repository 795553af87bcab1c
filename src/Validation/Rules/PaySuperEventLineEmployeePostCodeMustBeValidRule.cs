/*
 * Checks the postal code on the address of the employee projection linked to a super event line
 * against a regular expression that the caller supplies. Evaluate looks up the projection in the
 * scoped context by the line's EmployeePaymentEventLineId. It returns true when the line,
 * projection or address is null, when the postal code is blank, or when the country is set and
 * maps to a code other than "AU". Any remaining postal code goes to RegularExpressionMatchRule.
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
    public class PaySuperEventLineEmployeePostCodeMustBeValidRule : ObjectRule<IPaySuperannuationEventLine, string>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeePostCodeMustBeValidRule; }
        }

        public override Severity Severity
        {
            get { return Severity.RuleError; }
        }

        public override bool Evaluate(IScopedDictionary context, IPaySuperannuationEventLine paySuperEventLine, string regularExpression)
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

            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.PostalCode))
            {
                return true;
            }

            // A blank country does not skip the check: with Country "" and PostalCode "2000", the
            // code is still tested against the regular expression. Any set country whose code is
            // not "AU" returns true.
            if (!string.IsNullOrWhiteSpace(paySuperEmployeeProjection.Address.Country) &&
                CountryResourceHelper.GetCountryCode(paySuperEmployeeProjection.Address.Country) != "AU")
            {
                return true;
            }

            return new RegularExpressionMatchRule().Evaluate(context, paySuperEmployeeProjection.Address.PostalCode, regularExpression);
        }
    }
}
