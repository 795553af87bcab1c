/*
 * For pay-super funds of type Fund, requires the bank account number to be one to nine digits,
 * delegating the match to the plain regular expression rule. Other funds pass.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class SuperFundBankAccountNumberRegularExpressionMatchRule : ObjectRule<ISuperannuationFund>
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

            // The pattern is anchored, so 123456789 passes while a ten-digit value, a leading
            // space or a hyphen fails.
            return new RegularExpressionMatchRule().Evaluate(context, value.AccountNumber, "^\\d{1,9}$");
        }
    }
}
