/*
 * Rejects an existing header account that is used by transactions. It combines two checks: an
 * in-memory order and quote check through AccountRuleHelper, and the scoped flag loaded by the
 * transaction initialization operation. That operation's callback calls SetKey with the account
 * Id, so Evaluate can read the flag under Key. Either check failing yields the same fixed code.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.QueryRepository.Order;
using VALNEVIK.JalviBex.QueryRepository.Quote;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLinkedTransactionsRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesAccountLinkedTransactionInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.P_TMC_AccountHeaderIsUsedOnTransactions;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (value as ISAPIAccount);
            // Non-header accounts, and accounts whose Id reports IsNew, pass before either check
            // runs.
            if (!account.IsHeader || account.Id.IsNew())
            {
                return true;
            }

            // The helper check runs first; when it finds a link the scoped flag is never read.
            if (AccountRuleHelper.HasLinkedOrderQuotes(context, value))
            {
                return false;
            }

            if (context.GetScopedValue(Key, true))
            {
                return false;
            }

            return true;
        }
    }
}
