using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds an amount to a foreign-currency account's current balance in its currency.
    /// </summary>
    public class AccountBalanceUpdateForeignBusinessOperation : IBusinessOperation
    {
        public AccountBalanceUpdateForeignBusinessOperation(int accountId, decimal amountForeign)
        {
            AccountId = accountId;
            AmountForeign = amountForeign;
        }

        public int AccountId { get; }

        public decimal AmountForeign { get; }
    }
}
