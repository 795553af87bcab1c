using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds a transaction's foreign-currency amount (and its local amount) to a card's balance in
    /// that currency.
    /// </summary>
    public class CardBalanceForeignUpdateBusinessOperation : IBusinessOperation
    {
        public CardBalanceForeignUpdateBusinessOperation(int cardId, int foreignCurrencyId, decimal transactionAmountForeign, decimal transactionAmount)
        {
            CardId = cardId;
            ForeignCurrencyId = foreignCurrencyId;
            TransactionAmountForeign = transactionAmountForeign;
            TransactionAmount = transactionAmount;
        }

        public int CardId { get; }

        public int ForeignCurrencyId { get; }

        public decimal TransactionAmountForeign { get; }

        public decimal TransactionAmount { get; }
    }
}
