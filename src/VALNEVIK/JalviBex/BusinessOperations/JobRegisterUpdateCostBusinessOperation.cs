namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's monthly cost register on an account.
    /// </summary>
    public class JobRegisterUpdateCostBusinessOperation : JobRegisterUpdateBusinessOperation
    {
        public JobRegisterUpdateCostBusinessOperation(int jobId, int accountId, int year, int month, decimal yearToDateAmount, decimal openingBalanceAmount)
            : base(jobId, accountId, year, month, yearToDateAmount, openingBalanceAmount)
        {
        }
    }
}
