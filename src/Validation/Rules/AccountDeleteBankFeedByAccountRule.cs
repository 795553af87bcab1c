/*
 * Stops an account from being deleted while the scoped context flags a bank feed linked to it.
 * GetInitializationOperations yields one operation built from the account id, and its callback
 * passes that same id to SetKey. Evaluate then reads the boolean under Key.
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
	public class AccountDeleteBankFeedByAccountRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            // Because this is an iterator, the operation is built and instance.Id is read only
            // when the caller enumerates the result.
            yield return new DoesBankFeedByAccountInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountDeleteCannotDeleteBankFeedByAccount;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // A true flag means the link exists, so the rule fails. A false flag lets it pass.
            return !context.GetScopedValue(Key, true, false);
        }
    }
}
