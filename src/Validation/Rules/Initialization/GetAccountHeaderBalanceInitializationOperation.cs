/*
 * Stores a lazy nullable decimal for one account, fetched on first read from
 * AccountBalancesQueryRepository.GetAccountBalance.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class GetAccountHeaderBalanceInitializationOperation : DatabasePromiseInitializationOperation<AccountBalancesQueryRepository, decimal?>
	{
        private int AccountId { get; set; }

        public GetAccountHeaderBalanceInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
		{
            AccountId = accountId;
		}

        /// <summary>
        /// TPromise is decimal?, so a null from the repository passes through to whoever reads the
        /// stored value.
        /// </summary>
        protected override decimal? Promise(IScopedDictionary context)
        {
            return Repository.GetAccountBalance(context.GetExecutionContext(), AccountId);
        }
	}
}
