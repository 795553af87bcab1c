/*
 * Defers BankFeedAccountQueryRepository.IsAccountReferencedByBankFeedAccounts for one account.
 * Initialize stores a Lazy under the factory key, and the query runs when that value is first
 * read.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesAccountReferenceBankFeedAccountInitializationOperation : DatabasePromiseInitializationOperation<BankFeedAccountQueryRepository, bool>
	{
	    public int AccountId { get; private set; }

        public DoesAccountReferenceBankFeedAccountInitializationOperation(int accountId, Func<string> keyFactory) : base(keyFactory)
		{
            AccountId = accountId;
		}

        /// <summary>
        /// The context here is the dictionary passed to Initialize, captured by the base class's
        /// lambda.
        /// </summary>
        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.IsAccountReferencedByBankFeedAccounts(context.GetExecutionContext(), AccountId);
        }
	}
}
