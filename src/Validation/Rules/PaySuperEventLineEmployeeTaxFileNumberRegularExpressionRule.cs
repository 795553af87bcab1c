/*
 * Matches the tax file number on the employee projection linked to a super event line against a
 * regular expression that the caller supplies. Evaluate looks up the projection in the scoped
 * context by the line's EmployeePaymentEventLineId. It returns true when the line or projection is
 * null or the number is blank, and otherwise passes the number with its spaces removed to
 * RegularExpressionMatchRule.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperEventLineEmployeeTaxFileNumberRegularExpressionRule : ObjectRule<IPaySuperannuationEventLine, string>
    {
        public override VALNEVIK.Huxley.API.ValidationCodes DefaultFailureCode
        {
            get { return VALNEVIK.Huxley.API.ValidationCodes.PaySuperEventLineEmployeeTaxFileNumberRegularExpressionRule; }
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

            if (string.IsNullOrWhiteSpace(paySuperEmployeeProjection.TaxFileNumber))
            {
                return true;
            }

            // Only plain spaces are removed, so "123 456 789" is tested as "123456789". Tabs or
            // hyphens stay in, so the pattern must allow them for such a value to match.
            return new RegularExpressionMatchRule().Evaluate(context, paySuperEmployeeProjection.TaxFileNumber.Replace(" ", string.Empty), regularExpression);
        }
    }
}
