using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.PayrollEngine.TaxCalculation
{
    /// <summary>
    /// The PAYG amount withheld from a pay, by the ATO's statement of formulas: the employee's
    /// tax table is a scale of weekly earnings ranges, each with a rate <c>a</c> and an amount
    /// <c>b</c>; the weekly withholding on earnings <c>x</c> (whole dollars plus 99 cents) is
    /// <c>a·x − b</c> rounded to the dollar, and other pay frequencies go through their weekly
    /// equivalent.
    /// </summary>
    public class Tax
    {
        private readonly IPayRun _payRun;
        private readonly IEnumerable<int> _associatedCalculationPayrollCategoryIds;
        private readonly ITaxTableProjection _taxTable;
        private readonly IEmployeePayrollDetailProjection _employeePayrollDetails;
        private readonly IEmployeePaymentTemplate _employeePaymentTemplate;

        public Tax(IPayRun payRun,
                   IDictionary<int, IPayrollCategoryProjection> payrollCategories,
                   IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> employeeHistory,
                   IEnumerable<int> associatedCalculationPayrollCategoryIds,
                   ITaxTableProjection taxTable,
                   IEmployeePayrollDetailProjection employeePayrollDetails,
                   IEmployeePaymentTemplate employeePaymentTemplate)
        {
            _payRun = payRun;
            _associatedCalculationPayrollCategoryIds = associatedCalculationPayrollCategoryIds;
            _taxTable = taxTable;
            _employeePayrollDetails = employeePayrollDetails;
            _employeePaymentTemplate = employeePaymentTemplate;
        }

        /// <summary>
        /// The tax on the template's taxable earnings (the lines of the tax category's associated
        /// categories): each pay period of the run is taxed alike, on its share of the earnings.
        /// No tax table, or no earnings, withholds nothing.
        /// </summary>
        public decimal CalculateAmount()
        {
            if (_taxTable == null || _taxTable.Lines == null || _taxTable.Lines.Count == 0)
            {
                return decimal.Zero;
            }

            var periods = PayrollCategoryCalculation.GetNumberOfPayPeriods(_payRun);
            var earnings = PayrollCategoryCalculation.GetBasisAmount(_employeePaymentTemplate, _associatedCalculationPayrollCategoryIds) / periods;
            if (earnings <= decimal.Zero)
            {
                return decimal.Zero;
            }

            return Math.Round(GetWithholding(_taxTable, earnings, _employeePayrollDetails.PayFrequency) * periods, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The amount withheld from one pay period's earnings at the given pay frequency.
        /// Fortnightly: half the earnings as a week, withheld twice. Monthly: earnings ending in 33
        /// cents get a cent more, then three thirteenths of them as a week, whose withholding times
        /// 13/3 is rounded to the dollar. Quarterly: a thirteenth as a week, withheld 13 times.
        /// Twice a month: half the monthly withholding on twice the earnings.
        /// </summary>
        public static decimal GetWithholding(ITaxTableProjection taxTable, decimal earnings, FrequencyOfPay payFrequency)
        {
            switch (payFrequency)
            {
                case FrequencyOfPay.Fortnightly:
                    return GetWeeklyWithholding(taxTable, earnings / 2) * 2;
                case FrequencyOfPay.Monthly:
                    return GetMonthlyWithholding(taxTable, earnings);
                case FrequencyOfPay.TwiceAMonth:
                    return Math.Round(GetMonthlyWithholding(taxTable, earnings * 2) / 2, 2, MidpointRounding.AwayFromZero);
                case FrequencyOfPay.Quarterly:
                    return GetWeeklyWithholding(taxTable, earnings / 13) * 13;
                default:
                    return GetWeeklyWithholding(taxTable, earnings);
            }
        }

        private static decimal GetMonthlyWithholding(ITaxTableProjection taxTable, decimal earnings)
        {
            if (earnings - Math.Truncate(earnings) == 0.33m)
            {
                earnings += 0.01m;
            }

            return Math.Round(GetWeeklyWithholding(taxTable, earnings * 3 / 13) * 13 / 3, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// <c>a·x − b</c> of the scale line whose range holds <c>x</c>, the weekly earnings in whole
        /// dollars plus 99 cents (earnings past the last range use the last line), rounded to the
        /// dollar and never below nothing.
        /// </summary>
        public static decimal GetWeeklyWithholding(ITaxTableProjection taxTable, decimal weeklyEarnings)
        {
            var x = Math.Truncate(weeklyEarnings) + 0.99m;
            var lines = taxTable.Lines.OrderBy(l => l.LowEnd).ToList();
            var line = lines.FirstOrDefault(l => x >= l.LowEnd && x < l.HighEnd) ?? (x < lines[0].LowEnd ? lines[0] : lines[lines.Count - 1]);

            var withholding = Math.Round(line.TaxRate * x - line.TaxAmount, 0, MidpointRounding.AwayFromZero);
            return Math.Max(decimal.Zero, withholding);
        }
    }
}
