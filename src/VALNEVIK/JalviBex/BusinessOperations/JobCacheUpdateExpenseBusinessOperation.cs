namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's expense totals: the year to date and the opening balance.
    /// </summary>
    public class JobCacheUpdateExpenseBusinessOperation : JobCacheUpdateBusinessOperation
    {
        public JobCacheUpdateExpenseBusinessOperation(int jobId, decimal yearToDateAmount, decimal openingBalanceAmount)
            : base(jobId, yearToDateAmount, openingBalanceAmount)
        {
        }
    }
}
