/*
 * Base for the cost, expense and income job-register updates. A subclass adds no data, so the
 * concrete type alone tells which register the amounts go to. The job, account, year, month and
 * both amounts are fixed at construction.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to a job's monthly register on an account (its cost, expense or income register).
    /// </summary>
    public abstract class JobRegisterUpdateBusinessOperation : IBusinessOperation
    {
        /// <summary>
        /// The constructor is protected, so only a derived type can be built.
        /// </summary>
        protected JobRegisterUpdateBusinessOperation(int jobId, int accountId, int year, int month, decimal yearToDateAmount, decimal openingBalanceAmount)
        {
            JobId = jobId;
            AccountId = accountId;
            Year = year;
            Month = month;
            YearToDateAmount = yearToDateAmount;
            OpeningBalanceAmount = openingBalanceAmount;
        }

        public int JobId { get; }

        public int AccountId { get; }

        public int Year { get; }

        public int Month { get; }

        public decimal YearToDateAmount { get; }

        public decimal OpeningBalanceAmount { get; }
    }
}
