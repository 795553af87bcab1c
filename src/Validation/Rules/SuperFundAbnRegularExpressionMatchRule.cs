/*
 * For pay-super funds of type Fund, requires the ABN to be exactly eleven digits by delegating to
 * the plain regular expression rule. Any other fund passes here.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class SuperFundAbnRegularExpressionMatchRule : ObjectRule<ISuperannuationFund>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.StringRegularExpressionMatch;

        public override bool Evaluate(IScopedDictionary context, ISuperannuationFund value)
        {
            if (!value.IsPaySuperFund)
            {
                // Fall back to regular account validation
                return true;
            }

            if (value.FundType != SuperannuationFundType.Fund)
            {
                return true;
            }

            // The pattern is anchored at both ends, so 12345678901 passes while a ten-digit value
            // or one with spaces fails. A blank ABN is left to the delegated rule.
            return new RegularExpressionMatchRule().Evaluate(context, value.SuperProductAbn, "^\\d{11}$");
        }
    }
}
