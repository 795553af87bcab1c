using System;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Moves the company back to the previous financial year: its year, its last month and the day of the rollback.
    /// </summary>
    public class AccountingPropertiesUpdateRollbackFinancialYearBusinessOperation : IBusinessOperation
    {
        public AccountingPropertiesUpdateRollbackFinancialYearBusinessOperation(int currentFiscalYear, int lastFiscalMonth, DateTime rolloverReversalDate)
        {
            CurrentFiscalYear = currentFiscalYear;
            LastFiscalMonth = lastFiscalMonth;
            RolloverReversalDate = rolloverReversalDate;
        }

        public int CurrentFiscalYear { get; }

        public int LastFiscalMonth { get; }

        public DateTime RolloverReversalDate { get; }
    }
}
