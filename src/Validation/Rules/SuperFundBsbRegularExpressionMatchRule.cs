/*
 * For pay-super funds of type Fund, requires the bank number to be exactly six digits, delegating
 * to the plain regular expression rule. Other funds pass.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class SuperFundBsbRegularExpressionMatchRule : ObjectRule<ISuperannuationFund>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.SuperFundBsbInvalid;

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

            // The pattern is anchored: 062000 passes, but 062-000 or a five-digit value fails.
            return new RegularExpressionMatchRule().Evaluate(context, value.BankNumber, "^\\d{6}$");
        }
    }
}
