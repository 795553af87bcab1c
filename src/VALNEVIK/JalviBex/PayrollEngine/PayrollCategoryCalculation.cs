using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.JalviBex.Extensions;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.PayrollEngine.Utility;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// What the calculations of a pay's payroll category lines share: the pay run, the payroll
    /// settings, the employees' payroll details by employee id, the payroll categories by id and
    /// the employees' registers of this payroll year (keyed by
    /// <see cref="PayrollUtility.CreateEmployeePaymentHistoryKey"/>).
    /// </summary>
    public abstract class PayrollCategoryCalculation
    {
        /// <summary>
        /// <see cref="IPayrollCategoryProjection.CalculationBasis"/> of a category that pays a fixed
        /// amount (or accrues fixed hours) per pay period; any other basis is a percentage.
        /// </summary>
        public const int FixedAmountPerPayPeriod = 0;

        protected PayrollCategoryCalculation(IPayRun payRun,
                                             IPayrollSettingsProjection payrollSettings,
                                             IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetailsByEmployeeId,
                                             IDictionary<int, IPayrollCategoryProjection> payrollCategories,
                                             IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> employeeHistory)
        {
            PayRun = payRun;
            PayrollSettings = payrollSettings;
            EmployeePayrollDetailsByEmployeeId = employeePayrollDetailsByEmployeeId;
            PayrollCategories = payrollCategories;
            EmployeeHistory = employeeHistory;
        }

        protected IPayRun PayRun { get; }

        protected IPayrollSettingsProjection PayrollSettings { get; }

        protected IDictionary<int, IEmployeePayrollDetailProjection> EmployeePayrollDetailsByEmployeeId { get; }

        protected IDictionary<int, IPayrollCategoryProjection> PayrollCategories { get; }

        protected IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> EmployeeHistory { get; }

        /// <summary>
        /// The pay periods a run pays: its standard periods plus the periods of leave paid in
        /// advance, and at least one.
        /// </summary>
        public static decimal GetNumberOfPayPeriods(IPayRun payRun)
        {
            var periods = payRun.StandardPayPeriod + payRun.LeaveInAdvancePeriod;
            return periods > decimal.Zero ? periods : decimal.One;
        }

        /// <summary>
        /// What a percentage of the given categories is taken of: the template's lines of those
        /// categories, where deductions (before and after tax) and tax count against the wages and
        /// every other line counts for them.
        /// </summary>
        public static decimal GetBasisAmount(IEmployeePaymentTemplate template, IEnumerable<int> payrollCategoryIds)
        {
            var ids = new HashSet<int>(payrollCategoryIds ?? Enumerable.Empty<int>());

            return template.Lines.OfType<IEmployeePaymentTemplateFinancialLine>()
                           .Where(line => ids.Contains(line.GetPayrollCategoryIdFromEmployeePaymentTemplateLine().GetValueOrDefault(-1)))
                           .Sum(line => IsTakenFromPay(line) ? -line.Amount.Value : line.Amount.Value);
        }

        /// <summary>
        /// The template's hours of the given categories: the hours of its hourly wages lines, and
        /// the employee's standard hours per pay period for each period of a salary line.
        /// </summary>
        public static decimal GetBasisHours(IEmployeePaymentTemplate template, IEnumerable<int> payrollCategoryIds, IEmployeePayrollDetailProjection employeePayrollDetails, IPayRun payRun)
        {
            var ids = new HashSet<int>(payrollCategoryIds ?? Enumerable.Empty<int>());

            var hourlyHours = template.Lines.OfType<IEmployeePaymentTemplateHourlyWagesLine>()
                                      .Where(line => ids.Contains(line.HourlyWagesPayrollCategoryId))
                                      .Sum(line => line.Hours);
            var salaryHours = template.Lines.OfType<IEmployeePaymentTemplateLine>()
                                      .Where(line => ids.Contains(line.PayrollCategoryId))
                                      .Sum(line => employeePayrollDetails.WeeklyPayPeriodHours * GetNumberOfPayPeriods(payRun));

            return hourlyHours + salaryHours;
        }

        private static bool IsTakenFromPay(IEmployeePaymentTemplateFinancialLine line)
        {
            return line is IEmployeePaymentTemplateDeductionLine
                   || line is IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine
                   || line is IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine
                   || line is IEmployeePaymentTemplateTaxLine;
        }

        /// <summary>
        /// The category's amount (<see cref="CalculateCategoryAmount"/>) on the template's lines of
        /// its associated categories, held to its limit.
        /// </summary>
        protected decimal CalculateLimitedAmount(IEmployeePaymentTemplate template,
                                                 int payrollCategoryId,
                                                 IDictionary<int, PayrollUtility.StandardTimePeriods> periodLimitMapping)
        {
            var payrollCategory = PayrollCategories[payrollCategoryId];
            var amount = CalculateCategoryAmount(payrollCategory, GetBasisAmount(template, payrollCategory.AssociatedCalculationPayrollCategoryIds));
            return ApplyLimit(template, payrollCategory, amount, periodLimitMapping);
        }

        /// <summary>
        /// What the employee's registers of the given categories hold for this payroll year, up
        /// to and with the pay run's payment month.
        /// </summary>
        protected decimal GetRegisteredAmountThisYear(int employeePayrollDetailsId, IEnumerable<int> payrollCategoryIds)
        {
            return (payrollCategoryIds ?? Enumerable.Empty<int>())
                .Sum(payrollCategoryId => PayrollCategory.GetRegisteredAmount(EmployeeHistory, employeePayrollDetailsId, payrollCategoryId, PayRun.PaymentDate, PayrollUtility.StandardTimePeriods.Year));
        }

        /// <summary>
        /// The amount of a deduction, expense or superannuation category before its limit: a fixed
        /// amount per pay period times the run's periods, or a percentage of
        /// <paramref name="basis"/> rounded to cents.
        /// </summary>
        protected decimal CalculateCategoryAmount(IPayrollCategoryProjection payrollCategory, decimal basis)
        {
            if (payrollCategory.CalculationBasis.GetValueOrDefault() == FixedAmountPerPayPeriod)
            {
                return Math.Round(payrollCategory.CalculationAmount.GetValueOrDefault() * GetNumberOfPayPeriods(PayRun), 2, MidpointRounding.AwayFromZero);
            }

            var amount = Math.Round(basis * payrollCategory.CalculationPercentage.GetValueOrDefault() / 100m, 2, MidpointRounding.AwayFromZero);
            return Math.Max(decimal.Zero, amount);
        }

        /// <summary>
        /// The amount held to the category's limit for this employee and pay
        /// (<see cref="PayrollCategory.GetPayrollCategoryLimit"/>), the limit period read through
        /// the category type's period mapping.
        /// </summary>
        protected decimal ApplyLimit(IEmployeePaymentTemplate template,
                                     IPayrollCategoryProjection payrollCategory,
                                     decimal amount,
                                     IDictionary<int, PayrollUtility.StandardTimePeriods> periodLimitMapping)
        {
            if (payrollCategory.LimitType == PayrollCategoryLimitType.NoLimit)
            {
                return amount;
            }

            var limit = PayrollCategory.GetPayrollCategoryLimit(payrollCategory,
                                                                PayRun,
                                                                template,
                                                                payrollCategory.LimitType,
                                                                periodLimitMapping[payrollCategory.LimitBasisPeriod.GetValueOrDefault()],
                                                                payrollCategory.LimitAmount ?? decimal.Zero,
                                                                payrollCategory.LimitPercentage ?? decimal.Zero,
                                                                payrollCategory.Type,
                                                                EmployeePayrollDetailsByEmployeeId[template.EmployeeId],
                                                                PayrollSettings.DefaultSalaryWagesPayrollCategoryId,
                                                                EmployeeHistory);
            return Math.Min(amount, limit);
        }
    }
}
