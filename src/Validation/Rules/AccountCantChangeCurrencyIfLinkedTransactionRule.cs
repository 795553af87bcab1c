/*
 * Blocks a currency change on an existing account that has linked transactions. Two sources are
 * checked in order: the scoped id lists in AccountRuleHelper, then a flag from a database
 * initialization operation whose callback sets Key from the account id.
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
    public class AccountCantChangeCurrencyIfLinkedTransactionRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            // The callback ties Key to this account's id, which is where Evaluate later finds the
            // link flag.
            yield return new DoesAccountLinkedTransactionInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountCurrencyCannotChangeTransactionWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            // The currency must really differ from the tracked value before any link source is
            // consulted.
            if (account.Id.IsNew() || value.ForeignCurrencyId == account.TrackedCurrencyId)
            {
                return true;
            }

            // A hit in any helper list fails immediately, so the database flag matters only when
            // none of the scoped lists contains the id.
            if (AccountRuleHelper.HasLinkedOrderQuotes(context, value))
            {
                return false;
            }

            var isLinked = context.GetScopedValue<string, bool>(Key, true, false);

            return !isLinked;
        }
    }
}
