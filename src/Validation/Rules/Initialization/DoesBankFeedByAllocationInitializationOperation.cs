/*
 * Defers a BankFeedRuleAllocationQueryRepository call, IsAccountReferencedByBankFeedRules, for one
 * account. The call waits until the flag stored under the factory key is first read.
 */
using System;

using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesBankFeedByAllocationInitializationOperation : DatabasePromiseInitializationOperation<BankFeedRuleAllocationQueryRepository, bool>
	{
        public int AccountId { get; private set; }
		public DoesBankFeedByAllocationInitializationOperation(int accountId, Func<string> keyFactory) : base(keyFactory)
		{
            AccountId = accountId;
		}

        /// <summary>
        /// Runs at most once per stored Lazy; later reads reuse its result.
        /// </summary>
        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.IsAccountReferencedByBankFeedRules(context.GetExecutionContext(), AccountId);
        }
	}
}
