/*
 * Registers a lazy flag for one card. It is computed on first read by
 * PurchaseQueryRepository.AreThereAnyPurchasesForCard, using the execution context held in the
 * scoped dictionary.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesCardReferenceAnyPurchasesInitializationOperation : DatabasePromiseInitializationOperation<PurchaseQueryRepository, bool>
	{
	    /// <summary>
	    /// A card id rather than an account id, set only by the constructor.
	    /// </summary>
	    public int CardId { get; private set; }

        public DoesCardReferenceAnyPurchasesInitializationOperation(int cardId, Func<string> keyFactory) : base(keyFactory)
		{
            CardId = cardId;
		}

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AreThereAnyPurchasesForCard(context.GetExecutionContext(), CardId);
        }
    }
}
