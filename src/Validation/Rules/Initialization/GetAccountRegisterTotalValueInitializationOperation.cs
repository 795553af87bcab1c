/*
 * Defers AccountRegisterQueryRepository.GetRegisterTotalByAccountId for one account. The decimal
 * total is computed on first read of the Lazy stored under the factory key, then cached.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class GetAccountRegisterTotalValueInitializationOperation : DatabasePromiseInitializationOperation<AccountRegisterQueryRepository, decimal>
	{
        private int AccountId { get; set; }

	    public GetAccountRegisterTotalValueInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
		{
            AccountId = accountId;
		}

        /// <summary>
        /// The stored type is Lazy&lt;decimal&gt;, not nullable, unlike the balance operations.
        /// </summary>
        protected override decimal Promise(IScopedDictionary context)
        {
            return Repository.GetRegisterTotalByAccountId(context.GetExecutionContext(), AccountId);
        }
	}
}
