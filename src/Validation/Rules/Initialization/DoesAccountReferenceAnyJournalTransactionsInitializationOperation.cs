/*
 * Registers a lazy flag for one account. It is filled on first read from
 * JournalTransactionQueryRepository.AreThereAnyJournalTransactionsForAccount, using the execution
 * context in the scoped dictionary.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesAccountReferenceAnyJournalTransactionsInitializationOperation : DatabasePromiseInitializationOperation<JournalTransactionQueryRepository, bool>
	{
        public DoesAccountReferenceAnyJournalTransactionsInitializationOperation(int id, Func<string> keyFactory)
            : base(keyFactory)
		{
		    AccountId = id;
		}

        /// <summary>
        /// Public to read and private to set; it holds the constructor's id parameter as the
        /// account to query.
        /// </summary>
        public int AccountId { get; private set; }

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AreThereAnyJournalTransactionsForAccount(context.GetExecutionContext(), AccountId);
        }
	}
}
