namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's monthly income register on an account.
    /// </summary>
    public class JobRegisterUpdateIncomeBusinessOperation : JobRegisterUpdateBusinessOperation
    {
        public JobRegisterUpdateIncomeBusinessOperation(int jobId, int accountId, int year, int month, decimal yearToDateAmount, decimal openingBalanceAmount)
            : base(jobId, accountId, year, month, yearToDateAmount, openingBalanceAmount)
        {
        }
    }
}
