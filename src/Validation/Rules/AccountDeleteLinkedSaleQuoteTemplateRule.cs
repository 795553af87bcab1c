/*
 * Blocks account deletion while the scoped context flags a sale quote template linked to the
 * account. One operation is yielded for the account id, and its callback calls SetKey with that
 * id. Evaluate turns the boolean under Key into the result.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountDeleteLinkedSaleQuoteTemplateRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            // The operation is built lazily, on enumeration of the returned sequence.
            yield return new DoesAccountLinkedSaleQuoteTemplateInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        /// <summary>
        /// This code is shared by all the order and quote template rules and the event template
        /// rule.
        /// </summary>
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountDeleteCannotDeleteLinkedFormatTemplate;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // A true flag, meaning a template references the account, makes the rule fail.
            return !context.GetScopedValue(Key, true, false);
        }
    }
}
