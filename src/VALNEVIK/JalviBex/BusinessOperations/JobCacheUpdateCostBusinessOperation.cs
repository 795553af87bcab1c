using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's cost totals: the year to date and the opening balance.
    /// </summary>
    public class JobCacheUpdateCostBusinessOperation : IBusinessOperation
    {
        public JobCacheUpdateCostBusinessOperation(int jobId, decimal yearToDateAmount, decimal openingBalanceAmount)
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
