/*
 * Defers a yes/no check for one account until it is first read. The stored Lazy calls
 * ItemQueryRepository.AreThereAnyItemsForAccount with the context's execution context.
 */
using System;

using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesAccountLinkedItemInitializationOperation : DatabasePromiseInitializationOperation<ItemQueryRepository, bool>
	{
	    /// <summary>
	    /// Get-only, so it keeps the value given to the constructor.
	    /// </summary>
	    private int AccountId { get; }

        public DoesAccountLinkedItemInitializationOperation(int accountId, Func<string> keyFactory) : base(keyFactory)
	    {
            AccountId = accountId;
	    }

	    protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AreThereAnyItemsForAccount(context.GetExecutionContext(), AccountId);
        }
	}
}
