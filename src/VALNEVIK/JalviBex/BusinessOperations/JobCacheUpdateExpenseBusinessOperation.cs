using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's expense totals: the year to date and the opening balance.
    /// </summary>
    public class JobCacheUpdateExpenseBusinessOperation : IBusinessOperation
    {
        public JobCacheUpdateExpenseBusinessOperation(int jobId, decimal yearToDateAmount, decimal openingBalanceAmount)
        {
            JobId = jobId;
            YearToDateAmount = yearToDateAmount;
            OpeningBalanceAmount = openingBalanceAmount;
        }

        public int JobId { get; }

        public decimal YearToDateAmount { get; }

        public decimal OpeningBalanceAmount { get; }
    }
}
