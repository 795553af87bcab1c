/*
 * Builds a lazy flag that covers an account and all of its descendants. On first read it walks the
 * parent links in the context's account projections and adds the account itself. It then asks
 * ProfitSplitAllocationQueryRepository about the whole id list in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesAccountsUsedInitializationOperation : DatabasePromiseInitializationOperation<ProfitSplitAllocationQueryRepository, bool>
	{
		public int AccountId { get; private set; }

		public DoesAccountsUsedInitializationOperation(int accountId, Func<string> keyFactory) : base(keyFactory)
		{
            AccountId = accountId;
		}

        protected override bool Promise(IScopedDictionary context)
        {
            var children = GetAllChildrenAccounts(AccountId, context.GetAccounts().Values);
            // Appended after the descendants, so the root account is always part of the query,
            // even when it has no children.
            children.Add(AccountId);
            return Repository.AreThereAnyProfitSplitAllocationForAccounts(context.GetExecutionContext(), children);
        }
        
        /// <summary>
        /// Goes depth-first over ParentAccountId links, taking direct children first and then each
        /// child's subtree. Example: with 2 and 3 under 1, and 4 under 2, id 1 gives [2, 3, 4];
        /// Promise then appends 1.
        /// </summary>
        private List<int> GetAllChildrenAccounts(int id, IEnumerable<Huxley.API.Projections.IAccountProjection> projections)
        {
            var accounts = new List<int>();
            var children = projections.Where(a => a.ParentAccountId == id).ToList().Select(i => i.Id).ToList();
            accounts.AddRange(children);

            foreach (var accountId in children)
            {
                // This check only avoids a call, since a leaf would return an empty list anyway.
                if (projections.Any(x => x.ParentAccountId == accountId))
                {
                    accounts.AddRange(GetAllChildrenAccounts(accountId, projections));
                }
            }
            return accounts;
        }
	}
}
