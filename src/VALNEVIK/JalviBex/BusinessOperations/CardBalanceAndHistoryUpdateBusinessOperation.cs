using System;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds a transaction to a card's balance and history: its amount (with and without tax and
    /// freight) and date, and a change in the number of closed transactions and their days to pay.
    /// </summary>
    public class CardBalanceAndHistoryUpdateBusinessOperation : IBusinessOperation
    {
        public CardBalanceAndHistoryUpdateBusinessOperation(int cardId, decimal transactionAmount, decimal transactionAmountWithoutTaxAndFreight,
            DateTime? transactionDate, DateTime? lastPaymentDate = null, int numberOfTransactions = 0, int daysToPay = 0)
        {
            CardId = cardId;
            TransactionAmount = transactionAmount;
            TransactionAmountWithoutTaxAndFreight = transactionAmountWithoutTaxAndFreight;
            TransactionDate = transactionDate;
            LastPaymentDate = lastPaymentDate;
            NumberOfTransactions = numberOfTransactions;
            DaysToPay = daysToPay;
        }

        public int CardId { get; }

        public decimal TransactionAmount { get; }

        public decimal TransactionAmountWithoutTaxAndFreight { get; }

        public DateTime? TransactionDate { get; }

        public DateTime? LastPaymentDate { get; }

        public int NumberOfTransactions { get; }

        public int DaysToPay { get; }
    }
}
