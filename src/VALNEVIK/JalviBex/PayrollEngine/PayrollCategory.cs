using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.PayrollEngine.Utility;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// Limits of deduction, expense and superannuation payroll categories.
    /// </summary>
    public static class PayrollCategory
    {
        /// <summary>
        /// The most a line of the category may pay the employee in this pay run:
        /// <list type="bullet">
        /// <item>no limit: <see cref="decimal.MaxValue"/>;</item>
        /// <item>a percentage: that percentage of the template's gross wages (its salary and
        /// hourly wages lines), rounded to cents;</item>
        /// <item>an amount per pay period: the amount; per month, quarter or year: the amount less
        /// what the employee's registers of the category hold for that month, quarter or payroll
        /// year up to the payment date's month, and never below zero.</item>
        /// </list>
        /// The category type and the default salary category do not change the limit.
        /// </summary>
        public static decimal GetPayrollCategoryLimit(
            IPayrollCategoryProjection payrollCategory,
            IPayRun payRun,
            IEmployeePaymentTemplate employeePaymentTemplate,
            PayrollCategoryLimitType limitType,
            PayrollUtility.StandardTimePeriods periodLimit,
            decimal limitAmount,
            decimal limitPercentage,
            PayrollCategoryType payrollCategoryType,
            IEmployeePayrollDetailProjection employeePayrollDetail,
            int defaultSalaryWagesPayrollCategoryId,
            IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> employeeHistory)
        {
            switch (limitType)
            {
                case PayrollCategoryLimitType.Percentage:
                    var grossWages = employeePaymentTemplate.Lines
                        .OfType<IEmployeePaymentTemplateFinancialLine>()
                        .Where(line => line is IEmployeePaymentTemplateLine || line is IEmployeePaymentTemplateHourlyWagesLine)
                        .Sum(line => line.Amount.Value);
                    return Math.Round(grossWages * limitPercentage / 100m, 2, MidpointRounding.AwayFromZero);

                case PayrollCategoryLimitType.Amount:
                    if (periodLimit == PayrollUtility.StandardTimePeriods.PayPeriod)
                    {
                        return limitAmount;
                    }

                    var paid = GetRegisteredAmount(employeeHistory, employeePayrollDetail.Id, payrollCategory.Id, payRun.PaymentDate, periodLimit);
                    return Math.Max(decimal.Zero, limitAmount - paid);

                default:
                    return decimal.MaxValue;
            }
        }

        /// <summary>
        /// What the employee's register of the category holds for the month, quarter or payroll
        /// year of the payment date, up to and with the payment date's month; nothing without a
        /// register.
        /// </summary>
        internal static decimal GetRegisteredAmount(IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> employeeHistory,
                                                    int employeePayrollDetailsId,
                                                    int payrollCategoryId,
                                                    DateTime paymentDate,
                                                    PayrollUtility.StandardTimePeriods period)
        {
            IEmployeePayrollCategoryRegistersProjection history;
            if (!employeeHistory.TryGetValue(PayrollUtility.CreateEmployeePaymentHistoryKey(employeePayrollDetailsId, payrollCategoryId), out history) || history.Registers == null)
            {
                return decimal.Zero;
            }

            // Registers run July to June, one a month.
            var month = (paymentDate.Month + 5) % 12;
            var first = period == PayrollUtility.StandardTimePeriods.Month ? month
                : period == PayrollUtility.StandardTimePeriods.Quarter ? month - month % 3
                : 0;
            return history.Registers.Skip(first).Take(month - first + 1).Sum(register => register.Amount);
        }
    }
}
