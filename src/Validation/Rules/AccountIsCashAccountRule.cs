/*
 * Passes an optional account id unless it resolves through the context to an account that is
 * neither a bank asset nor a credit-card liability; a failure reports AccountIsNotACashAccount.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// A rule which implements an "account is a cash account" check.
    /// </summary>
    public class AccountIsCashAccountRule : PropertyRule<int?>
    {
        /// <inheritdoc/>
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountIsNotACashAccount;

        /// <inheritdoc/>
        public override bool Evaluate(IScopedDictionary context, int? id)
        {
            // A missing id passes, so this check only judges ids that were supplied.
            if (!id.HasValue)
            {
                return true;
            }

            var account = context.GetAccountById<IAccountValidationProjection>(id);

            // An id that finds no account also passes, because this rule judges the kind of
            // account, not whether it exists.
            if (account == null)
            {
                return true;
            }

            // Only two pairings count as cash: Asset with Bank, or Liability with CreditCard; an
            // Asset of any other sub-type returns false.
            if ((account.AccountType == AccountType.Asset && account.SubType == SubAccountType.Bank)
                || (account.AccountType == AccountType.Liability && account.SubType == SubAccountType.CreditCard))
            {
                return true;
            }

            return false;
        }
    }
}
