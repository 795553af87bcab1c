using System.Collections.Generic;
using VALNEVIK.JalviBex.PayrollEngine.Utility;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// The deduction payroll category.
    /// </summary>
    public class Deduction
    {
        /// <summary>
        /// The limit period of a deduction category, by the number the category stores
        /// (0 pay period, 1 month, 2 year).
        /// </summary>
        public static readonly IDictionary<int, PayrollUtility.StandardTimePeriods> DeductionToGlobalPeriodLimitMapping =
            new Dictionary<int, PayrollUtility.StandardTimePeriods>
            {
                { 0, PayrollUtility.StandardTimePeriods.PayPeriod },
                { 1, PayrollUtility.StandardTimePeriods.Month },
                { 2, PayrollUtility.StandardTimePeriods.Year },
            };
    }
}
