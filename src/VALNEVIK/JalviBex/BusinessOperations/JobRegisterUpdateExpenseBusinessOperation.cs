namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's monthly expense register on an account.
    /// </summary>
    public class JobRegisterUpdateExpenseBusinessOperation : JobRegisterUpdateBusinessOperation
    {
        public JobRegisterUpdateExpenseBusinessOperation(int jobId, int accountId, int year, int month, decimal yearToDateAmount, decimal openingBalanceAmount)
            : base(jobId, accountId, year, month, yearToDateAmount, openingBalanceAmount)
        {
        }
    }
}
