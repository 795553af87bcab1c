using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds an amount to an account's opening (conversion) balance.
    /// </summary>
    public class AccountUpdateConversionOpeningBalanceBusinessOperation : IBusinessOperation
    {
        public AccountUpdateConversionOpeningBalanceBusinessOperation(int accountId, decimal amount)
        {
            AccountId = accountId;
            Amount = amount;
        }

        public int AccountId { get; }

        public decimal Amount { get; }
    }
}
