/*
 * Stores a lazy flag under the factory's key for one account, taken from
 * JobBalanceQueryRepository.HasAccountLinkedJobBalance. The query waits until the value is first
 * read.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesAccountLinkedJobBalanceInitializationOperation : DatabasePromiseInitializationOperation<JobBalanceQueryRepository, bool>
    {
        private int AccountId { get; set; }

        public DoesAccountLinkedJobBalanceInitializationOperation(int accountId, Func<string> keyFactory) : base(keyFactory)
		{
            AccountId = accountId;
		}

        /// <summary>
        /// Reads the execution context from the same dictionary that holds the lazy value.
        /// </summary>
        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.HasAccountLinkedJobBalance(context.GetExecutionContext(), AccountId);
        }
	}
}
