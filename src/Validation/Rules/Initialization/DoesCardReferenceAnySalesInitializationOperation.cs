/*
 * Defers SaleQueryRepository.AreThereAnySalesForCard for one card behind a Lazy stored under the
 * factory's key. The sales query runs only if something reads it.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesCardReferenceAnySalesInitializationOperation : DatabasePromiseInitializationOperation<SaleQueryRepository, bool>
	{
	    public int CardId { get; private set; }

        public DoesCardReferenceAnySalesInitializationOperation(int cardId, Func<string> keyFactory) : base(keyFactory)
		{
            CardId = cardId;
		}

        /// <summary>
        /// Uses the context captured when Initialize ran.
        /// </summary>
        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AreThereAnySalesForCard(context.GetExecutionContext(), CardId);
        }
	}
	
}
