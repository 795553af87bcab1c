/*
 * Stores a lazy decimal for one account. It is computed on first read by
 * AccountRegisterQueryRepository.GetActivityAndAdjustmentTotalValueByAccountId, with the execution
 * context from the scoped dictionary.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class GetActivityAndAdjustmentTotalValueAtRegisterInitializationOperation : DatabasePromiseInitializationOperation<AccountRegisterQueryRepository, decimal>
	{
        private int AccountId { get; set; }

        public GetActivityAndAdjustmentTotalValueAtRegisterInitializationOperation(int accountId, Func<string> keyFactory) : base(keyFactory)
		{
            AccountId = accountId;
		}

        /// <summary>
        /// Uses the same repository type as the register-total operation, but each instance creates
        /// its own repository.
        /// </summary>
        protected override decimal Promise(IScopedDictionary context)
        {
            return Repository.GetActivityAndAdjustmentTotalValueByAccountId(context.GetExecutionContext(), AccountId);
        }
	}
}
