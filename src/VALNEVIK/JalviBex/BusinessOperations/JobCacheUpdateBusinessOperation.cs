using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's totals (its cost, expense or income): the year to date and the opening balance.
    /// </summary>
    public abstract class JobCacheUpdateBusinessOperation : IBusinessOperation
    {
        protected JobCacheUpdateBusinessOperation(int jobId, decimal yearToDateAmount, decimal openingBalanceAmount)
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
