using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to the balance an account keeps for one foreign currency, in that currency and in local currency.
    /// </summary>
    public class AccountBalanceForeignUpdateCurrentBalanceForeignBusinessOperation : IBusinessOperation
    {
        public AccountBalanceForeignUpdateCurrentBalanceForeignBusinessOperation(int accountId, int currencyId, decimal amountForeign, decimal amount)
        {
            AccountId = accountId;
            CurrencyId = currencyId;
            AmountForeign = amountForeign;
            Amount = amount;
        }

        public int AccountId { get; }

        public int CurrencyId { get; }

        public decimal AmountForeign { get; }

        public decimal Amount { get; }
    }
}
