using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.PayrollEngine.Utility;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// The superannuation expense payroll category.
    /// </summary>
    public class SuperannuationExpense : PayrollCategoryCalculation
    {
        /// <summary>
        /// The limit period of a superannuation expense category, by the number the category stores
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

        private readonly bool _isSuperContributionsCapEnabled;

        public SuperannuationExpense(IPayRun payRun,
                                     IPayrollSettingsProjection payrollSettings,
                                     IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetailsByEmployeeId,
                                     IDictionary<int, IPayrollCategoryProjection> payrollCategories,
                                     IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> employeeHistory,
                                     bool isSuperContributionsCapEnabled)
            : base(payRun, payrollSettings, employeePayrollDetailsByEmployeeId, payrollCategories, employeeHistory)
        {
            _isSuperContributionsCapEnabled = isSuperContributionsCapEnabled;
        }

        /// <summary>
        /// The category's fixed amount per pay period, or its percentage of the pay's lines of its
        /// associated categories, held to the category's limit. With the super contributions cap
        /// on and the ATO's annual maximum contributions base in effect, only the earnings up to
        /// that base for the payroll year (less what the employee's registers hold of them) count.
        /// </summary>
        public decimal CalculateAmount(IEmployeePaymentTemplate employeePaymentTemplate, int payrollCategoryId)
        {
            var payrollCategory = PayrollCategories[payrollCategoryId];
            var basis = GetBasisAmount(employeePaymentTemplate, payrollCategory.AssociatedCalculationPayrollCategoryIds);

            if (_isSuperContributionsCapEnabled && Huxley.Utilities.PayrollUtility.IsAnnualSuperCapEffective(PayRun.PaymentDate))
            {
                var earnedThisYear = GetRegisteredAmountThisYear(EmployeePayrollDetailsByEmployeeId[employeePaymentTemplate.EmployeeId].Id,
                                                                 payrollCategory.AssociatedCalculationPayrollCategoryIds);
                var underCap = Math.Max(decimal.Zero, Huxley.Utilities.PayrollUtility.GetAtoAnnualSuperCapFromDate(PayRun.PaymentDate) - earnedThisYear);
                basis = Math.Min(basis, underCap);
            }

            return ApplyLimit(employeePaymentTemplate, payrollCategory, CalculateCategoryAmount(payrollCategory, basis), SuperToGlobalPeriodLimitMapping);
        }
    }
}
