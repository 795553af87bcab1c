namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's cost totals: the year to date and the opening balance.
    /// </summary>
    public class JobCacheUpdateCostBusinessOperation : JobCacheUpdateBusinessOperation
    {
        public JobCacheUpdateCostBusinessOperation(int jobId, decimal yearToDateAmount, decimal openingBalanceAmount)
            : base(jobId, yearToDateAmount, openingBalanceAmount)
        {
        }
    }
}
