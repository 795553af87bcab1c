namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's income totals: the year to date and the opening balance.
    /// </summary>
    public class JobCacheUpdateIncomeBusinessOperation : JobCacheUpdateBusinessOperation
    {
        public JobCacheUpdateIncomeBusinessOperation(int jobId, decimal yearToDateAmount, decimal openingBalanceAmount)
            : base(jobId, yearToDateAmount, openingBalanceAmount)
        {
        }
    }
}
