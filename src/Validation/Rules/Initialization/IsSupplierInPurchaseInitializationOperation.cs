using System;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    /// <summary>
    /// Registers a lazy check for whether any purchase refers to the event's card (a missing card is
    /// looked up as 0).
    /// </summary>
    public class IsSupplierInPurchaseInitializationOperation<TEntity> : DoesCardReferenceAnyPurchasesInitializationOperation
        where TEntity : ISAPIBaseTransferEvent
    {
        public IsSupplierInPurchaseInitializationOperation(TEntity transferEvent, Func<string> keyFactory)
            : base(transferEvent.CardId.GetValueOrDefault(), keyFactory)
        {
        }
    }
}
