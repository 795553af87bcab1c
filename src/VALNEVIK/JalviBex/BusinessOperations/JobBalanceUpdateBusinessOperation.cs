using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds an amount to a job's balance on an account.
    /// </summary>
    public class JobBalanceUpdateBusinessOperation : IBusinessOperation
    {
        public JobBalanceUpdateBusinessOperation(int jobId, int accountId, decimal amount)
        {
            JobId = jobId;
            AccountId = accountId;
            Amount = amount;
        }

        public int JobId { get; }

        public int AccountId { get; }

        public decimal Amount { get; }
    }
}
