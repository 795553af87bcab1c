/*
 * Warns when a financial line of an employee payment template exceeds the limit of its payroll
 * category. It runs only while a pay run is being built. For each line whose category is a
 * deduction, an expense or one of the three superannuation types, the category's limit basis
 * period is mapped to a standard time period. That period goes to
 * PayrollCategory.GetPayrollCategoryLimit along with the pay run, employee details, default salary
 * category and register history. The history is built once per rule instance and reused, and the
 * first line over its limit fails the rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.PayrollEngine;
using VALNEVIK.JalviBex.PayrollEngine.Utility;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.JalviBex.Extensions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmployeePaymentTemplateLineAmountNotAboveLimitRule : ObjectRule<IEmployeePaymentTemplate>
    {
        /// <summary>
        /// Register entries keyed by the combined employee details and category key; null until
        /// GetEmployeePayrollCategoryRegisters first runs, then kept for the life of this instance.
        /// </summary>
        private IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> _payrollHistory;
        public override Severity Severity => Severity.Warning;

        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmployeePaymentTemplateLineAmountAboveLimit;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            // Without a pay run event in scope or a pay run there is nothing to compute limits
            // against, so the template passes.
            if (!context.IsDefined(ScopedValues.PayRunBuilderContext_PayRunEvent) || context.GetPayRun() == null)
            {
                return true;
            }

            var payrollCategories = context.GetPayrollCategories();
            // The template's employee is looked up directly by id through the indexer, with no
            // presence check first.
            var employeePayrollDetail = context.GetEmployeePayrollDetailsByEmployeeId()[employeePaymentTemplate.EmployeeId];
            var payrollSettings = context.GetPayrollSettings();
            // Fetched once before the loop; the first call fills the instance cache, and later
            // evaluations reuse it.
            var employeeHistoryCache = GetEmployeePayrollCategoryRegisters(context);

            // Only financial lines are compared against limits; OfType drops every other line
            // kind.
            foreach (var line in employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateFinancialLine>())
            {
                var payrollCategoryId = line.GetPayrollCategoryIdFromEmployeePaymentTemplateLine();
                // Lines that yield no payroll category id are skipped.
                if (!payrollCategoryId.HasValue)
                {
                    continue;
                }

                var payrollCategory = payrollCategories[payrollCategoryId.Value];
                // Categories outside the five limited types skip the limit calculation.
                if (PayrollCategoryDoesNotHaveLimits(payrollCategory))
                {
                    continue;
                }

                // Every type that reaches the switch matches one of its five cases, because
                // PayrollCategoryDoesNotHaveLimits has already filtered out the rest.
                var periodLimit = default(PayrollUtility.StandardTimePeriods);

                // Deductions, expense & super has limits type and set the  period
                switch (payrollCategory.Type)
                {
                    case PayrollCategoryType.Deduction: // Deduction
                        // A null limit basis period falls back to its default value before the
                        // lookup; each category type has its own table mapping to the shared
                        // standard periods.
                        periodLimit = Deduction.DeductionToGlobalPeriodLimitMapping[payrollCategory.LimitBasisPeriod.GetValueOrDefault()];
                        break;

                    case PayrollCategoryType.Expense: // Expense
                        periodLimit = PayrollEngine.Expense.ExpenseToGlobalPeriodLimitMapping[payrollCategory.LimitBasisPeriod.GetValueOrDefault()];
                        break;

                    case PayrollCategoryType.SuperannuationDeductionBeforeTax: // Super Deduction Before Tax
                        periodLimit = PayrollEngine.SuperannuationDeductionBeforeTax.SuperToGlobalPeriodLimitMapping[payrollCategory.LimitBasisPeriod.GetValueOrDefault()];
                        break;

                    case PayrollCategoryType.SuperannuationDeductionAfterTax: // Super Deduction After Tax
                        periodLimit = PayrollEngine.SuperannuationDeductionAfterTax.SuperToGlobalPeriodLimitMapping[payrollCategory.LimitBasisPeriod.GetValueOrDefault()];
                        break;

                    case PayrollCategoryType.SuperannuationExpense: // Super Expense
                        periodLimit = PayrollEngine.SuperannuationExpense.SuperToGlobalPeriodLimitMapping[payrollCategory.LimitBasisPeriod.GetValueOrDefault()];
                        break;
                }

                // A missing limit amount or percentage is passed as zero.
                var calculatedLimit = PayrollCategory.GetPayrollCategoryLimit(
                                            payrollCategory,
                                            context.GetPayRun(),
                                            employeePaymentTemplate,
                                            payrollCategory.LimitType,
                                            periodLimit,
                                            payrollCategory.LimitAmount ?? decimal.Zero,
                                            payrollCategory.LimitPercentage ?? decimal.Zero,
                                            payrollCategory.Type,
                                            employeePayrollDetail,
                                            payrollSettings.DefaultSalaryWagesPayrollCategoryId,
                                            employeeHistoryCache);
                // Strictly greater fails, so an amount equal to the limit passes; with a limit of
                // 500, 500.00 passes and 500.01 fails.
                if (line.Amount.Value > calculatedLimit)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True for any type other than deduction, expense, and the before-tax, after-tax and
        /// expense superannuation kinds; the switch in Evaluate depends on this list matching its
        /// cases.
        /// </summary>
        private static bool PayrollCategoryDoesNotHaveLimits(IPayrollCategoryProjection payrollCategory)
        {
            return payrollCategory.Type != PayrollCategoryType.Deduction
                   && payrollCategory.Type != PayrollCategoryType.Expense
                   && payrollCategory.Type != PayrollCategoryType.SuperannuationDeductionBeforeTax
                   && payrollCategory.Type != PayrollCategoryType.SuperannuationDeductionAfterTax
                   && payrollCategory.Type != PayrollCategoryType.SuperannuationExpense;
        }

        /// <summary>
        /// This method gets the employee payroll category registers
        /// and stores them in a cache
        /// </summary>
        public IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> GetEmployeePayrollCategoryRegisters(IScopedDictionary context)
        {
            // Once filled, the cache is returned as it is, so later changes to the context's
            // registers are not seen by this instance.
            if (_payrollHistory != null)
            {
                return _payrollHistory;
            }

            var employeePayrollCategoryRegisters = context.GetEmployeePayrollCategoryRegisters();

            // Pre-sized to the register count.
            _payrollHistory = new Dictionary<ulong, IEmployeePayrollCategoryRegistersProjection>(employeePayrollCategoryRegisters.Count);

            foreach (var employeePayrollCategoryRegister in employeePayrollCategoryRegisters)
            {
                // Registers sharing employee details and category produce the same key, so the
                // later one overwrites the earlier.
                var key = PayrollUtility.CreateEmployeePaymentHistoryKey(employeePayrollCategoryRegister.EmployeePayrollDetailsId, employeePayrollCategoryRegister.PayrollCategoryId);

                _payrollHistory[key] = employeePayrollCategoryRegister;
            }

            return _payrollHistory;
        }
    }
}
