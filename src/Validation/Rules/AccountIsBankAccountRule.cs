/*
 * Checks that an optional account id points to a bank account, meaning an account whose type is
 * Asset and whose sub type is Bank.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Outputs.Projections;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountIsBankAccountRule : PropertyRule<int?>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountMustBeABankAccount;

        public override bool Evaluate(IScopedDictionary context, int? id)
        {
            // A null id passes, and so does an id with no account found, so this rule only fails
            // for an existing account that is not an Asset with sub type Bank.
            if (id == null) return true;

            var account = context.GetAccountById<IAccountValidationProjection>(id);
            if (account == null) return true;

            return account.AccountType == AccountType.Asset
                && account.SubType == SubAccountType.Bank;
        }
    }
}
