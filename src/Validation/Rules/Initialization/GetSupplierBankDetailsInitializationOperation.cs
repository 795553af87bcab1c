/*
 * Registers a lazy ISupplierBankingProjection for one card. It is loaded on first read by
 * CardQueryRepository.GetSupplierBankDetails and cached for later reads of the same key.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class GetSupplierBankDetailsInitializationOperation : DatabasePromiseInitializationOperation<CardQueryRepository, ISupplierBankingProjection>
    {
        /// <summary>
        /// Set only in the constructor; the query reads it when the value is first evaluated.
        /// </summary>
        public int CardId { get; private set; }

        public GetSupplierBankDetailsInitializationOperation(int cardId, Func<string> keyFactory) : base(keyFactory)
        {
            CardId = cardId;
        }

        protected override ISupplierBankingProjection Promise(IScopedDictionary context)
        {
            return Repository.GetSupplierBankDetails(context.GetExecutionContext(), CardId);
        }
    }
}
