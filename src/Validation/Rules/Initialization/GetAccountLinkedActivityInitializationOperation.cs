/*
 * Registers a lazy flag for one account. It is computed on first read by
 * ActivityQueryRepository.IsAccountReferenced, with the scoped dictionary's execution context.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class GetAccountLinkedActivityInitializationOperation : DatabasePromiseInitializationOperation<ActivityQueryRepository, bool>
	{
        /// <summary>
        /// Fixed by the constructor and read only when the lazy value is evaluated.
        /// </summary>
        private int AccountId { get; set; }

        public GetAccountLinkedActivityInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
		{
            AccountId = accountId;
		}

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.IsAccountReferenced(context.GetExecutionContext(), AccountId);
        }
	}
}
