/*
 * Stops an account from being deleted while the scoped context flags a bank-feed allocation that
 * uses it. One initialization operation is yielded for the account id, and its callback hands
 * SetKey the same id. Evaluate reads the boolean stored under Key.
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
	public class AccountDeleteBankFeedByAllocationRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesBankFeedByAllocationInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        /// <summary>
        /// This rule reports the same code as the by-account bank-feed rule.
        /// </summary>
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountDeleteCannotDeleteBankFeedByAccount;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // The result is the inverse of the flag: true (an allocation was found) fails the
            // rule, and false passes it.
            return !context.GetScopedValue(Key, true, false);
        }
    }
}
