/*
 * Stores a deferred flag for one account. It is computed on first read by
 * BankFeedRuleAccountQueryRepository.IsAccountReferencedByBankFeedRules with the scoped
 * dictionary's execution context.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesBankFeedByAccountInitializationOperation : DatabasePromiseInitializationOperation<BankFeedRuleAccountQueryRepository, bool>
	{
	    /// <summary>
	    /// Fixed at construction; the lazy query reads it only when evaluated.
	    /// </summary>
	    public int AccountId { get; private set; }

	    public DoesBankFeedByAccountInitializationOperation(int accountId, Func<string> keyFactory) : base(keyFactory)
		{
            AccountId = accountId;
		}

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.IsAccountReferencedByBankFeedRules(context.GetExecutionContext(), AccountId);
        }
	}
}
