/*
 * Requires a bank account number on pay-super funds of type Fund. Funds of other kinds pass and
 * are left to other validation.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class SuperFundBankAccountNumberStringRequiredRule : ObjectRule<ISuperannuationFund>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.StringRequired;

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

            // Whitespace-only values count as missing. The digits-only format is enforced by the
            // matching regular expression rule.
            return !string.IsNullOrWhiteSpace(value.AccountNumber);
        }
    }
}
