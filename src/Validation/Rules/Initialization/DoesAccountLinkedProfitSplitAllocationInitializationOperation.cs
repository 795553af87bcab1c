/*
 * Runs a deferred database check that asks ProfitSplitAllocationQueryRepository about profit split
 * allocations for the account given at construction. Promise returns the repository's boolean
 * unchanged.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesAccountLinkedProfitSplitAllocationInitializationOperation : DatabasePromiseInitializationOperation<ProfitSplitAllocationQueryRepository, bool>
    {
        /// <summary>
        /// Unlike the other account checks, this one has a public getter, so callers can read the
        /// account id. Only the class itself can set it.
        /// </summary>
        public int AccountId { get; private set; }
        public DoesAccountLinkedProfitSplitAllocationInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            // The repository method takes a list of account ids, so the single id is wrapped in a
            // one-element list.
            return Repository.AreThereAnyProfitSplitAllocationForAccounts(context.GetExecutionContext(), new List<int> { AccountId });
        }
    }
}
