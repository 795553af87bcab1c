using System.Collections.Generic;
using VALNEVIK.JalviBex.PayrollEngine.Utility;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// The expense payroll category.
    /// </summary>
    public class Expense
    {
        /// <summary>
        /// The limit period of a expense category, by the number the category stores
        /// (0 pay period, 1 month, 2 year).
        /// </summary>
        public static readonly IDictionary<int, PayrollUtility.StandardTimePeriods> ExpenseToGlobalPeriodLimitMapping =
            new Dictionary<int, PayrollUtility.StandardTimePeriods>
            {
                { 0, PayrollUtility.StandardTimePeriods.PayPeriod },
                { 1, PayrollUtility.StandardTimePeriods.Month },
                { 2, PayrollUtility.StandardTimePeriods.Year },
            };
    }
}
