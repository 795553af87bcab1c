using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Records the price an item was last bought at.
    /// </summary>
    public class PurchaseItemUpdateLastPurchasedPriceBusinessOperation : IBusinessOperation
    {
        public PurchaseItemUpdateLastPurchasedPriceBusinessOperation(int itemId, decimal lastPurchasedPrice)
        {
            ItemId = itemId;
            LastPurchasedPrice = lastPurchasedPrice;
        }

        public int ItemId { get; }

        public decimal LastPurchasedPrice { get; }
    }
}
