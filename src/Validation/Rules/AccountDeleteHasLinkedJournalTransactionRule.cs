/*
 * Blocks deleting an account that journal transactions still reference, and works in two steps. An
 * initialization operation checks the account's id and, through its callback, sets the rule's Key.
 * Evaluate then reads the boolean stored under that Key in the scoped context and fails when it is
 * true.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Services.Queries;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.API.Utilities.DTO;
using VALNEVIK.Huxley.API.Utilities.DTO.Request;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class AccountDeleteHasLinkedJournalTransactionRule : DatabaseRule<IAccount>
	{
        #region Methods

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            // The lambda defers SetKey until the operation invokes it, and binds the key to this
            // account's id.
            yield return new DoesAccountReferenceAnyJournalTransactionsInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        #endregion

        #region Overrides

        public override ValidationCodes DefaultFailureCode
		{
			get { return ValidationCodes.AccountHasLinkedJournalTransactions; }
		}

        public override Boolean Evaluate(IScopedDictionary context, IAccount value)
        {
            // Negated, so a true value under Key makes the rule fail and a false value lets it
            // pass.
            return !context.GetScopedValue(Key, true, false);
        }

        #endregion
    }
}
