using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds to an account's register row for a month: the normal-period or the 13th-period amount, and units.
    /// </summary>
    public class AccountRegisterUpdateBusinessOperation : IBusinessOperation
    {
        public AccountRegisterUpdateBusinessOperation(int accountId, int year, int month, decimal amount, decimal amount13Period, decimal? unitCount)
        {
            AccountId = accountId;
            Year = year;
            Month = month;
            Amount = amount;
            Amount13Period = amount13Period;
            UnitCount = unitCount;
        }

        public int AccountId { get; }

        public int Year { get; }

        public int Month { get; }

        public decimal Amount { get; }

        public decimal Amount13Period { get; }

        public decimal? UnitCount { get; }
    }
}
