/*
 * Blocks changing the sub type of an existing account away from Bank or Credit when the account
 * has linked transactions. Two sources can block the change: the scoped id lists checked through
 * AccountRuleHelper, and a flag from a database initialization operation that is read under Key.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountBankCreditSubTypeIfLinkedTransactionRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            // The callback is the only place Key is set, using this account's id, so Evaluate
            // reads the flag produced for this account.
            yield return new DoesAccountLinkedTransactionInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountBankSubTypeCannotChangeTransactionWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            // The sub type must really change from a tracked Bank or Credit before any link is
            // looked up.
            if (account.Id.IsNew() ||
                value.SubType == account.TrackedSubType ||
                    ((SubAccountType)account.TrackedSubType != SubAccountType.Bank &&
                     (SubAccountType)account.TrackedSubType != SubAccountType.Credit))
            {
                return true;
            }

            // A hit in the helper's scoped id lists fails the rule before the database flag is
            // read, so either source alone is enough to block the change.
            if (AccountRuleHelper.HasLinkedOrderQuotes(context, value))
            {
                return false;
            }

            var isLinked = context.GetScopedValue<string, bool>(Key, true, false);

            return !isLinked;
        }
    }
}
