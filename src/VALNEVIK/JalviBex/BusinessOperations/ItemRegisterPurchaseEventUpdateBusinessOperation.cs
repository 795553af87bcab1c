using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds a purchase's units and amount of an item to the item's monthly register, with the
    /// system's cost-of-sales adjustment.
    /// </summary>
    public class ItemRegisterPurchaseEventUpdateBusinessOperation : IBusinessOperation
    {
        public ItemRegisterPurchaseEventUpdateBusinessOperation(int itemId, int year, int month, decimal unitCount, decimal amount, decimal systemAdjustment)
        {
            ItemId = itemId;
            Year = year;
            Month = month;
            UnitCount = unitCount;
            Amount = amount;
            SystemAdjustment = systemAdjustment;
        }

        public int ItemId { get; }

        public int Year { get; }

        public int Month { get; }

        public decimal UnitCount { get; }

        public decimal Amount { get; }

        public decimal SystemAdjustment { get; }
    }
}
