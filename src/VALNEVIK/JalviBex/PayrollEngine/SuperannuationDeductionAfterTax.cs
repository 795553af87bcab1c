using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.PayrollEngine.Utility;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// The after-tax superannuation deduction payroll category.
    /// </summary>
    public class SuperannuationDeductionAfterTax : PayrollCategoryCalculation
    {
        /// <summary>
        /// The limit period of a after-tax superannuation deduction category, by the number the category stores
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

        public SuperannuationDeductionAfterTax(IPayRun payRun,
                                               IPayrollSettingsProjection payrollSettings,
                                               IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetailsByEmployeeId,
                                               IDictionary<int, IPayrollCategoryProjection> payrollCategories,
                                               IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> employeeHistory)
            : base(payRun, payrollSettings, employeePayrollDetailsByEmployeeId, payrollCategories, employeeHistory)
        {
        }

        /// <summary>
        /// The category's fixed amount per pay period, or its percentage of the pay's lines of its
        /// associated categories, held to the category's limit.
        /// </summary>
        public decimal CalculateAmount(IEmployeePaymentTemplate employeePaymentTemplate, int payrollCategoryId)
        {
            return CalculateLimitedAmount(employeePaymentTemplate, payrollCategoryId, SuperToGlobalPeriodLimitMapping);
        }
    }
}
