/*
 * Recalculates the lines of an employee's payment template that depend on an edited line, changing
 * the template in place and returning it. RecalculateAmount and RecalculateHours are the entry
 * points; RecalculateHours first reprices an edited hourly wages line. Both then call
 * RecalculateDependentLines, which makes one pass over the template's lines and picks those whose
 * categories the employee's standard pay calculates and that are associated with a category
 * already changed. Each picked line goes to Recalculate, which builds the matching calculator
 * (Entitlement, Tax, Deduction, Expense or a superannuation class) from the state held in the
 * fields and writes its result back into the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.JalviBex.Extensions;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.PayrollEngine.TaxCalculation;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// Brings a payment template up to date after one of its lines was edited: every line the
    /// employee's standard pay calculates (deductions, superannuation, tax, entitlements,
    /// expenses) whose category is calculated from the edited line's category, directly or
    /// through another recalculated line, is calculated again, in the template's line order.
    /// </summary>
    public class Dependency
    {
        /// <summary>
        /// The pay run, settings, employee details, categories and registers are handed unchanged
        /// to each calculator Recalculate builds; the tax tables are read only for tax lines.
        /// </summary>
        private readonly IPayRun _payRun;
        private readonly IList<ITaxTableProjection> _taxTables;
        private readonly IPayrollSettingsProjection _payrollSettings;
        private readonly IDictionary<int, IEmployeePayrollDetailProjection> _employeePayrollDetailsByEmployeeId;
        private readonly IDictionary<int, IPayrollCategoryProjection> _payrollCategories;
        private readonly IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> _employeeHistory;
        /// <summary>
        /// Only the superannuation expense calculator takes this flag.
        /// </summary>
        private readonly bool _isSuperContributionsCapEnabled;

        public Dependency(IPayRun payRun,
                          IList<ITaxTableProjection> taxTables,
                          IPayrollSettingsProjection payrollSettings,
                          IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetailsByEmployeeId,
                          IDictionary<int, IPayrollCategoryProjection> payrollCategories,
                          IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> employeeHistory,
                          bool isSuperContributionsCapEnabled)
        {
            _payRun = payRun;
            _taxTables = taxTables;
            _payrollSettings = payrollSettings;
            _employeePayrollDetailsByEmployeeId = employeePayrollDetailsByEmployeeId;
            _payrollCategories = payrollCategories;
            _employeeHistory = employeeHistory;
            _isSuperContributionsCapEnabled = isSuperContributionsCapEnabled;
        }

        /// <summary>
        /// The edited line keeps the amount it was given; the lines that depend on it are
        /// calculated again.
        /// </summary>
        public IEmployeePaymentTemplate RecalculateAmount(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate, IEmployeePaymentTemplateFinancialLine editedLine)
        {
            // The edited line itself is not recomputed: RecalculateDependentLines skips it by
            // reference, so the amount the caller set is what its dependents read.
            RecalculateDependentLines(employeePaymentTemplate, editedLine);
            return employeePaymentTemplate;
        }

        /// <summary>
        /// An edited hourly wages line is paid its new hours at its rate (rounded to cents); then
        /// the lines that depend on it, entitlements accrued from its hours among them, are
        /// calculated again.
        /// </summary>
        public IEmployeePaymentTemplate RecalculateHours(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate, IEmployeePaymentTemplateLineBase editedLine)
        {
            var hourlyWagesLine = editedLine as IEmployeePaymentTemplateHourlyWagesLine;
            if (hourlyWagesLine != null)
            {
                // A rate stored on the line wins; otherwise the category's rate for this employee
                // is used, either its fixed rate or its multiplier of the employee's regular rate.
                var rate = hourlyWagesLine.Rate ?? new HourlyWageLineCalculation(_payrollCategories[hourlyWagesLine.HourlyWagesPayrollCategoryId],
                                                                                 _employeePayrollDetailsByEmployeeId[employeePaymentTemplate.EmployeeId]).CalculateRate();
                // A null rate counts as zero. For example, 7.5 hours at 31.333 is 234.9975, which
                // is stored as 235.00 after rounding to cents with midpoints away from zero.
                hourlyWagesLine.Amount.Value = Math.Round(hourlyWagesLine.Hours * rate.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
            }

            // This runs for any edited line; a line that is not hourly wages keeps its amount, and
            // only its dependents change.
            RecalculateDependentLines(employeePaymentTemplate, editedLine);
            return employeePaymentTemplate;
        }

        private void RecalculateDependentLines(IEmployeePaymentTemplate employeePaymentTemplate, IEmployeePaymentTemplateLineBase editedLine)
        {
            var employeePayrollDetails = _employeePayrollDetailsByEmployeeId[employeePaymentTemplate.EmployeeId];
            // Only categories that the standard pay holds as calculated lines can be recalculated;
            // other lines, such as wages, keep what was entered.
            var calculatedPayrollCategoryIds = GetCalculatedPayrollCategoryIds(employeePayrollDetails);

            // This set holds the categories whose lines have a new value so far. A line is
            // recalculated when any of its associated categories is in the set.
            var changedPayrollCategoryIds = new HashSet<int>();
            var editedPayrollCategoryId = editedLine.GetPayrollCategoryIdFromEmployeePaymentTemplateLine();
            // When the edited line has no category, the set stays empty, so no line qualifies and
            // the template comes back unchanged.
            if (editedPayrollCategoryId.HasValue)
            {
                changedPayrollCategoryIds.Add(editedPayrollCategoryId.Value);
            }

            // One pass in template order over a snapshot of the lines, so a line sees only the
            // edit and changes made by lines earlier in the list. For example, editing wages
            // category 5 recalculates deduction 8 (associated with 5) and adds 8 to the set; a
            // later superannuation expense 9 associated with 8 is then recalculated too.
            foreach (var line in employeePaymentTemplate.Lines.ToList())
            {
                var payrollCategoryId = line.GetPayrollCategoryIdFromEmployeePaymentTemplateLine();
                // The edited line is matched by reference, so its own value is never overwritten.
                if (ReferenceEquals(line, editedLine) || !payrollCategoryId.HasValue || !calculatedPayrollCategoryIds.Contains(payrollCategoryId.Value))
                {
                    continue;
                }

                // A category with no associated categories depends on nothing and is always
                // skipped.
                var dependsOn = _payrollCategories[payrollCategoryId.Value].AssociatedCalculationPayrollCategoryIds ?? Enumerable.Empty<int>();
                if (!dependsOn.Any(changedPayrollCategoryIds.Contains))
                {
                    continue;
                }

                Recalculate(employeePaymentTemplate, employeePayrollDetails, line, payrollCategoryId.Value);
                // Adding the category after its line is recalculated lets lines further down the
                // template chain off this one.
                changedPayrollCategoryIds.Add(payrollCategoryId.Value);
            }
        }

        private void Recalculate(IEmployeePaymentTemplate template, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplateLineBase line, int payrollCategoryId)
        {
            // Entitlement lines hold accrued hours, not an amount, so they take the new hours and
            // return early; every line past this point is cast to a financial line.
            var entitlementLine = line as IEmployeePaymentTemplateEntitlementLine;
            if (entitlementLine != null)
            {
                entitlementLine.Hours = new Entitlement(_payRun, _payrollSettings, _employeePayrollDetailsByEmployeeId, _payrollCategories, _employeeHistory)
                    .CalculateHours(template, payrollCategoryId);
                return;
            }

            // Each branch below sets the amount, and the single assignment at the end writes it to
            // the line.
            decimal amount;
            if (line is IEmployeePaymentTemplateTaxLine)
            {
                // The tax table is the first whose id matches the employee's tax table id. Tax is
                // computed from the tax category's own associated categories.
                var taxTable = _taxTables.FirstOrDefault(t => t.Id == employeePayrollDetails.TaxTableId);
                amount = new Tax(_payRun, _payrollCategories, _employeeHistory, _payrollCategories[payrollCategoryId].AssociatedCalculationPayrollCategoryIds,
                                 taxTable, employeePayrollDetails, template).CalculateAmount();
            }
            else if (line is IEmployeePaymentTemplateDeductionLine)
            {
                amount = new Deduction(_payRun, _payrollSettings, _employeePayrollDetailsByEmployeeId, _payrollCategories, _employeeHistory).CalculateAmount(template, payrollCategoryId);
            }
            else if (line is IEmployeePaymentTemplateExpenseLine)
            {
                amount = new Expense(_payRun, _payrollSettings, _employeePayrollDetailsByEmployeeId, _payrollCategories, _employeeHistory).CalculateAmount(template, payrollCategoryId);
            }
            else if (line is IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine)
            {
                amount = new SuperannuationDeductionBeforeTax(_payRun, _payrollSettings, _employeePayrollDetailsByEmployeeId, _payrollCategories, _employeeHistory).CalculateAmount(template, payrollCategoryId);
            }
            else if (line is IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine)
            {
                amount = new SuperannuationDeductionAfterTax(_payRun, _payrollSettings, _employeePayrollDetailsByEmployeeId, _payrollCategories, _employeeHistory).CalculateAmount(template, payrollCategoryId);
            }
            else
            {
                // Any other line reaching here is calculated as a superannuation expense, which is
                // the only calculator that receives the contributions cap flag.
                amount = new SuperannuationExpense(_payRun, _payrollSettings, _employeePayrollDetailsByEmployeeId, _payrollCategories, _employeeHistory, _isSuperContributionsCapEnabled)
                    .CalculateAmount(template, payrollCategoryId);
            }

            ((IEmployeePaymentTemplateFinancialLine)line).Amount.Value = amount;
        }

        /// <summary>
        /// The categories of the employee's standard pay that are calculated rather than entered:
        /// its deduction, superannuation, expense, entitlement and tax lines (not the user-defined ones).
        /// </summary>
        private static HashSet<int> GetCalculatedPayrollCategoryIds(IEmployeePayrollDetailProjection employeePayrollDetails)
        {
            // Lines of other types, such as salary or hourly wages, match no case and add nothing.
            // A category repeated across lines is held only once.
            var ids = new HashSet<int>();
            foreach (var line in employeePayrollDetails.StandardPay)
            {
                switch (line)
                {
                    case IEmployeePayrollDetailsDeductionLine a: ids.Add(a.DeductionPayrollCategoryId); break;
                    case IEmployeePayrollDetailsExpenseLine a: ids.Add(a.ExpensePayrollCategoryId); break;
                    case IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine a: ids.Add(a.SuperannuationDeductionBeforeTaxPayrollCategoryId); break;
                    case IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine a: ids.Add(a.SuperannuationDeductionAfterTaxPayrollCategoryId); break;
                    case IEmployeePayrollDetailsSuperannuationExpenseLine a: ids.Add(a.SuperannuationExpensePayrollCategoryId); break;
                    case IEmployeePayrollDetailsEntitlementLine a: ids.Add(a.EntitlementPayrollCategoryId); break;
                    case IEmployeePayrollDetailsTaxLine a: ids.Add(a.TaxPayrollCategoryId); break;
                }
            }

            return ids;
        }
    }
}
