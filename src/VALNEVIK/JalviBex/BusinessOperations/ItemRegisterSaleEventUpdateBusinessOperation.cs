using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds a sale's units and amount of an item to the item's monthly register, with the value of
    /// the stock the sale moved (the history balance).
    /// </summary>
    public class ItemRegisterSaleEventUpdateBusinessOperation : IBusinessOperation
    {
        public ItemRegisterSaleEventUpdateBusinessOperation(int itemId, int year, int month, decimal unitCount, decimal amount, decimal historyBalance)
        {
            ItemId = itemId;
            Year = year;
            Month = month;
            UnitCount = unitCount;
            Amount = amount;
            HistoryBalance = historyBalance;
        }

        public int ItemId { get; }

        public int Year { get; }

        public int Month { get; }

        public decimal UnitCount { get; }

        public decimal Amount { get; }

        public decimal HistoryBalance { get; }
    }
}
