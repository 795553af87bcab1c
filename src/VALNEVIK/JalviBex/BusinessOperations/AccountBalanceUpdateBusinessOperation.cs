using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds an amount to an account's current balance.
    /// </summary>
    public class AccountBalanceUpdateBusinessOperation : IBusinessOperation
    {
        public AccountBalanceUpdateBusinessOperation(int accountId, decimal amount)
        {
            AccountId = accountId;
            Amount = amount;
        }

        public int AccountId { get; }

        public decimal Amount { get; }
    }
}
