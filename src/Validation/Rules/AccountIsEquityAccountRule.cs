/*
 * Passes an optional account id unless it resolves through the context to an account whose type is
 * not Equity; a failure reports AccountMustBeEquityType.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// A rule which implements an "account is Equity" check.
    /// </summary>
    public class AccountIsEquityAccountRule : PropertyRule<int?>
    {
        /// <inheritdoc/>
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountMustBeEquityType;

        /// <inheritdoc/>
        public override bool Evaluate(IScopedDictionary context, int? accountId)
        {
            // A missing id and an id that finds no account both pass, so only an existing
            // non-Equity account fails.
            if (!accountId.HasValue)
            {
                return true;
            }

            var account = context.GetAccountById<IAccountValidationProjection>(accountId);

            if (account == null)
            {
                return true;
            }

            // Only the account type is checked; any sub-type of an Equity account passes.
            return account.AccountType == AccountType.Equity;
        }
    }
}
