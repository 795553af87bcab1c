using System;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Moves the company to a new financial year: its year, its last month and the day the year was started.
    /// </summary>
    public class AccountingPropertiesUpdateStartOfFinancialYearBusinessOperation : IBusinessOperation
    {
        public AccountingPropertiesUpdateStartOfFinancialYearBusinessOperation(int currentFiscalYear, int lastFiscalMonth, DateTime lastRolloverDate)
        {
            CurrentFiscalYear = currentFiscalYear;
            LastFiscalMonth = lastFiscalMonth;
            LastRolloverDate = lastRolloverDate;
        }

        public int CurrentFiscalYear { get; }

        public int LastFiscalMonth { get; }

        public DateTime LastRolloverDate { get; }
    }
}
