/*
 * Blocks a currency change on an existing account that is linked to a cash template. It uses the
 * same cash-template initialization operation as the sub-type rule: the operation's callback sets
 * Key, and Evaluate reads the link flag under it.
 */
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountCantChangeCurrencyIfLinkedCashTemplateRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesAccountLinkedCashTemplateInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountCurrencyCannotChangeTransactionWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            // New accounts and unchanged currencies pass before any lookup, so the flag is read
            // only when the currency actually changes.
            if (account.Id.IsNew() || value.ForeignCurrencyId == account.TrackedCurrencyId) return true;

            var isLinked = context.GetScopedValue<string, bool>(Key, true, false);

            return !isLinked;
        }
    }
}
