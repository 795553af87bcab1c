/*
 * Registers a lazy nullable decimal for one account, filled on first read by
 * AccountBalancesQueryRepository.GetSumOfBalanceAndBalanceForeign.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class GetSumOfBalanceAndBalanceForeignInitializationOperation : DatabasePromiseInitializationOperation<AccountBalancesQueryRepository, decimal?>
	{
        private int AccountId { get; set; }

        public GetSumOfBalanceAndBalanceForeignInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
		{
            AccountId = accountId;
		}

        /// <summary>
        /// A null result is kept as it is; nothing here turns it into zero, so readers must handle
        /// null.
        /// </summary>
        protected override decimal? Promise(IScopedDictionary context)
        {
            return Repository.GetSumOfBalanceAndBalanceForeign(context.GetExecutionContext(), AccountId);
        }
	}
}
