using System.Collections.Generic;
using VALNEVIK.JalviBex.PayrollEngine.Utility;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// The before-tax superannuation deduction payroll category.
    /// </summary>
    public class SuperannuationDeductionBeforeTax
    {
        /// <summary>
        /// The limit period of a before-tax superannuation deduction category, by the number the category stores
        /// (0 pay period, 1 month, 2 quarter, 3 year).
        /// </summary>
        public static readonly IDictionary<int, PayrollUtility.StandardTimePeriods> SuperToGlobalPeriodLimitMapping =
            new Dictionary<int, PayrollUtility.StandardTimePeriods>
            {
                { 0, PayrollUtility.StandardTimePeriods.PayPeriod },
                { 1, PayrollUtility.StandardTimePeriods.Month },
                { 2, PayrollUtility.StandardTimePeriods.Quarter },
                { 3, PayrollUtility.StandardTimePeriods.Year },
            };
    }
}
