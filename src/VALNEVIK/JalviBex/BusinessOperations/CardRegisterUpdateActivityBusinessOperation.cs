using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds an amount to a card's activity (sales or purchases) for a month.
    /// </summary>
    public class CardRegisterUpdateActivityBusinessOperation : IBusinessOperation
    {
        public CardRegisterUpdateActivityBusinessOperation(int cardId, int year, int month, decimal amount)
        {
            CardId = cardId;
            Year = year;
            Month = month;
            Amount = amount;
        }

        public int CardId { get; }

        public int Year { get; }

        public int Month { get; }

        public decimal Amount { get; }
    }
}
