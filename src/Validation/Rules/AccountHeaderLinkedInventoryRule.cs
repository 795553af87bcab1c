/*
 * Fails a header account when the scoped flag from the item-link initialization operation for its
 * Id is true. Every non-header account passes. The operation's callback calls SetKey with that Id,
 * and Evaluate reads the flag under Key.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLinkedInventoryRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesAccountLinkedItemInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.P_TMC_AccountHeaderIsUsedOnAnItem;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            if (!value.IsHeader)
            {
                return true;
            }

            // No IsNew check comes first here, unlike the template rules, so the flag is read for
            // new header accounts too.
            return !context.GetScopedValue(Key, true);
        }
    }
}
