/*
 * Runs a deferred database check that asks JournalTransactionQueryRepository, through
 * AreThereAnyJournalTransactionsForAccount, about the account given at construction. Promise
 * passes the execution context from the scoped dictionary and returns the boolean unchanged.
 */
using System;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesAccountLinkedTransactionInitializationOperation : DatabasePromiseInitializationOperation<JournalTransactionQueryRepository, bool>
    {
        /// <summary>
        /// This is a get-only auto-property, so only the constructor can assign it.
        /// </summary>
        private int AccountId { get; }

        public DoesAccountLinkedTransactionInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AreThereAnyJournalTransactionsForAccount(context.GetExecutionContext(), AccountId);
        }
    }
}
