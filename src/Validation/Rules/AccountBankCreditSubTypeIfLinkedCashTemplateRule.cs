/*
 * Blocks changing the sub type of an existing account away from Bank or Credit when the account is
 * linked to a cash template. The link flag comes from a database initialization operation tied to
 * the account id. Evaluate looks the flag up under Key only after cheap checks on the tracked sub
 * type.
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
    public class AccountBankCreditSubTypeIfLinkedCashTemplateRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            // The callback passed here is the only place Key is set from the account id, which
            // pairs the scoped flag with this account.
            yield return new DoesAccountLinkedCashTemplateInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountBankSubTypeCannotChangeTransactionWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            ISAPIAccount account = (ISAPIAccount)value;

            // New accounts, unchanged sub types, and accounts whose tracked sub type was neither
            // Bank nor Credit all pass. For example, a tracked Bank changed to any other sub type
            // goes on to the lookup.
            if (account.Id.IsNew() ||
                value.SubType == account.TrackedSubType ||
                 ((SubAccountType)account.TrackedSubType != SubAccountType.Bank &&
                  (SubAccountType)account.TrackedSubType != SubAccountType.Credit))
            {
                return true;
            }

            var isLinked = context.GetScopedValue<string, bool>(Key, true, false);

            // The rule fails only when the stored link flag is true.
            return !isLinked;
        }
    }
}
