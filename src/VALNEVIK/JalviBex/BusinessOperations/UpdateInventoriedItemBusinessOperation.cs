using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds units and their value to what an inventoried item's purchases and adjustments left on
    /// hand.
    /// </summary>
    public class UpdateInventoriedItemBusinessOperation : IBusinessOperation
    {
        public UpdateInventoriedItemBusinessOperation(int inventoryItemId, int itemId, decimal unitCount, decimal totalValue)
        {
            InventoryItemId = inventoryItemId;
            ItemId = itemId;
            UnitCount = unitCount;
            TotalValue = totalValue;
        }

        public int InventoryItemId { get; }

        public int ItemId { get; }

        public decimal UnitCount { get; }

        public decimal TotalValue { get; }
    }
}
