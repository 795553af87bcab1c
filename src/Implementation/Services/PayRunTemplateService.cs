/*
 * Turns each employee's standard pay setup and unallocated timesheets into an employee payment
 * template for a pay run, and recomputes a template after a user edits one of its lines.
 * GetEmployeePaymentTemplates walks every payroll details record in the context tree, builds a
 * template with CreateEmployeePaymentTemplate and attaches it as a child operation. Building
 * converts standard pay lines in a fixed order through ProcessLines and one Create*Line converter
 * per line type, then rounds net pay. The converters read the instance flags
 * _includeStandardPayAmounts and _calculateAmounts, so those flags must be set for the employee
 * before any line is converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.PayrollEngine;
using VALNEVIK.JalviBex.PayrollEngine.TaxCalculation;
using VALNEVIK.JalviBex.PayrollEngine.Utility;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Core;
using PayrollUtility = VALNEVIK.JalviBex.PayrollEngine.Utility.PayrollUtility;


namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Keeps per-employee build flags in instance fields. One instance therefore builds one
    /// template at a time, and the flags from the last CreateEmployeePaymentTemplate call remain
    /// set afterwards. The public edit methods (RecalculateAmount, RecalculateHours,
    /// CalculateAmount, CalculateHours) do not read these flags.
    /// </summary>
    public class PayRunTemplateService : IPayRunTemplateService
    {
        /// <summary>
        /// Maps the employee's payslip delivery choice to the template's DeliveryStatus. The lookup
        /// in GetNewEmployeePaymentTemplate uses the indexer, so a PaySlipDeliveryOptions value
        /// other than these four throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<PaySlipDeliveryOptions, DocumentAction> _deliveryStatusMapper = new Dictionary<PaySlipDeliveryOptions, DocumentAction>
                                                                                            {
                                                                                                {PaySlipDeliveryOptions.Email, DocumentAction.Email},
                                                                                                {PaySlipDeliveryOptions.Archive, DocumentAction.ArchiveOnly},
                                                                                                {PaySlipDeliveryOptions.Print, DocumentAction.Print},
                                                                                                {PaySlipDeliveryOptions.Auto, DocumentAction.ToBeDetermined}
                                                                                            };
        /// <summary>
        /// When false, salary lines, hourly wage lines and user-defined lines get no standard-pay
        /// portion, so only timesheet-driven and calculated amounts remain.
        /// CreateEmployeePaymentTemplate copies this value from the pay run's IncludeStandardPay
        /// for each employee.
        /// </summary>
        private bool _includeStandardPayAmounts = true;
        /// <summary>
        /// Controls whether the deduction, expense, superannuation and entitlement converters run
        /// their calculations. It becomes false only when an employee has no timesheets and
        /// standard pay is excluded. In that case those lines are added without a computed amount
        /// or hours. Tax lines are calculated either way.
        /// </summary>
        private bool _calculateAmounts = true;

        /// <summary>
        /// Bundles what a line converter needs: the context tree, the pay run, the employee's
        /// details, the template being built, the employee's unallocated timesheets and the single
        /// source line being converted. Because this is a struct, each copy carries its own
        /// register cache. The cache only saves work when the method is called repeatedly on the
        /// same variable.
        /// </summary>
        internal struct PayRunContext<TSourceEpdLine>
        {
            /// <summary>
            /// Chaining to this() lets a struct constructor assign its auto-properties, and it
            /// starts the private cache field at null.
            /// </summary>
            internal PayRunContext(Tree<IBusinessOperation> context,
                                 IPayRun payRun,
                                 IEmployeePayrollDetailProjection details,
                                 IEmployeePaymentTemplate template,
                                 IList<ITimesheetEntryCalculationProjection> unallocatedTimesheetProjections,
                                 TSourceEpdLine sourceEpdLine)
                : this()
            {
                Context = context;
                PayRun = payRun;
                EmployeePayrollDetails = details;
                EmployeePaymentTemplate = template;
                UnallocatedTimesheetProjections = unallocatedTimesheetProjections;
                SourcePayrollDetailsLine = sourceEpdLine;

            }

            internal Tree<IBusinessOperation> Context { get; private set; }
            internal IPayRun PayRun { get; private set; }
            internal IEmployeePayrollDetailProjection EmployeePayrollDetails { get; private set; }
            internal IEmployeePaymentTemplate EmployeePaymentTemplate { get; private set; }
            internal IList<ITimesheetEntryCalculationProjection>  UnallocatedTimesheetProjections { get; private set; }
            internal TSourceEpdLine SourcePayrollDetailsLine { get; private set; }

            /// <summary>
            /// Register lookup built lazily. It stays null until the first
            /// GetEmployeePayrollCategoryRegisters call on this copy, and a new PayRunContext
            /// always starts without it.
            /// </summary>
            private IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> _payrollHistory;

            /// <summary>
            /// Get Employee registers, keyed by ulong payrollcategory/employee  <see cref="PayrollUtility.CreateEmployeePaymentHistoryKey"/>
            /// </summary>
            public IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> GetEmployeePayrollCategoryRegisters()
            {
                // A second call on the same copy returns the already built dictionary, so
                // registers added to the context tree after the first call are not picked up.
                if (_payrollHistory != null)
                {
                    return _payrollHistory;
                }

                var registers = Context.GetEmployeePayrollCategoryRegisters();
                // The dictionary is pre-sized to the register count. That count is an upper bound,
                // because entries that share a key collapse into one.
                _payrollHistory = new Dictionary<ulong, IEmployeePayrollCategoryRegistersProjection>(registers.Count);
                foreach (var ppcr in registers)
                {
                    // Employee payroll details id and payroll category id are combined into one
                    // ulong key. The indexer assigns rather than adds, so a later register with
                    // the same pair replaces an earlier one instead of throwing.
                    var payrollHistoryKey = PayrollUtility.CreateEmployeePaymentHistoryKey(ppcr.EmployeePayrollDetailsId, ppcr.PayrollCategoryId);
                    _payrollHistory[payrollHistoryKey] = ppcr;
                }
                return _payrollHistory;
            }
        }

        /// <summary>
        /// Adds one PayRunEmployeeTemplateOperation child per employee payroll details record and
        /// returns the same tree it was given. Timesheets are split by EmployeeId. An employee with
        /// no matching entries gets an empty list, which CreateEmployeePaymentTemplate treats as
        /// having no timesheets.
        /// </summary>
        public Tree<IBusinessOperation> GetEmployeePaymentTemplates(Tree<IBusinessOperation> context, IPayRun payRun, IList<ITimesheetEntryCalculationProjection> unprocessedTimesheets)
        {
            foreach (var epd in context.GetEmployeePayrollDetails().Values)
            {
                // Template building reads the employee's address and payment allocations, so a
                // details record without an Employee stops the loop here. Templates already added
                // for earlier employees stay in the tree.
                if (epd.Employee == null)
                {
                    throw new HuxleyApplicationException(ExceptionCodes.HuxleyCoreDataNullException, "PayrollDetails must have Employee instance.");
                }
                var employeeId = epd.EmployeeId;
                var timesheetsForEmployee = unprocessedTimesheets.Where(ed => ed.EmployeeId == employeeId).ToList();

                // IncludeStandardPay comes from the pay run, so every employee in this run is
                // built with the same standard-pay setting.
                var employeePaymentTemplate = CreateEmployeePaymentTemplate(context, payRun, epd, timesheetsForEmployee, payRun.IncludeStandardPay);

                context.AddChild(new PayRunEmployeeTemplateOperation(employeePaymentTemplate));
            }
            return context;
        }

        /// <summary>
        /// Recomputes a template after a financial line's amount was edited. The order of steps
        /// matters. Amounts are snapshotted before the Dependency recalculation so that
        /// UpdateFinancialLinesJobAllocations can tell which lines changed. Net pay is rounded
        /// before that refresh, so a rounding change to a line also reaches its job allocation.
        /// </summary>
        public IEmployeePaymentTemplate RecalculateAmount(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData, IEmployeePaymentTemplateFinancialLine editedLine)
        {
            var calculation = GetDependency(context, payRun, employeePaymentTemplate, employeeTimeAllocationData, editedLine);

            // Keys are the line objects themselves. If the same line object appeared twice in
            // Lines, ToDictionary would throw ArgumentException.
            var initialAmounts = employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateFinancialLine>().ToDictionary(a => a, a => a.Amount.Value);
            // The template is reassigned from the calculation's return value, and all later steps
            // work on that returned template.
            employeePaymentTemplate = calculation.RecalculateAmount(context, employeePaymentTemplate, editedLine);
            RoundNetPay(context, employeePaymentTemplate);
            UpdateFinancialLinesJobAllocations(employeePaymentTemplate, initialAmounts);

            // When the edited line is an hourly wages line, its Rate is recomputed from its
            // payroll category and the employee's details after the amount work is done.
            var templateHourlyWagesLine = editedLine as IEmployeePaymentTemplateHourlyWagesLine;
            if (templateHourlyWagesLine != null)
            {
                UpdateHourlyWageRate(context, employeePaymentTemplate, templateHourlyWagesLine);
            }

            return employeePaymentTemplate;
        }


        /// <summary>
        /// Follows the same sequence as RecalculateAmount, but the Dependency recalculates from
        /// edited hours. The edited line is cast directly to IEmployeePaymentTemplateLineBase, so a
        /// line that does not implement it throws InvalidCastException.
        /// </summary>
        public IEmployeePaymentTemplate RecalculateHours(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData, IEmployeePaymentTemplateFinancialLine editedLine)
        {
            var calculation = GetDependency(context, payRun, employeePaymentTemplate, employeeTimeAllocationData, editedLine);
            // The snapshot is taken before the hours recalculation so that
            // UpdateFinancialLinesJobAllocations can compare each line's amount before and after.
            var initialAmounts = employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateFinancialLine>().ToDictionary(a => a, a => a.Amount.Value);
            employeePaymentTemplate = calculation.RecalculateHours(context, employeePaymentTemplate, (IEmployeePaymentTemplateLineBase)editedLine);
            RoundNetPay(context, employeePaymentTemplate);
            UpdateFinancialLinesJobAllocations(employeePaymentTemplate, initialAmounts);

            var templateHourlyWagesLine = editedLine as IEmployeePaymentTemplateHourlyWagesLine;
            if (templateHourlyWagesLine != null)
            {
                UpdateHourlyWageRate(context, employeePaymentTemplate, templateHourlyWagesLine);
            }

            return employeePaymentTemplate;
        }

        /// <summary>
        /// Gathers the inputs for a Dependency calculation from the context tree: tax tables,
        /// payroll settings, all employee details, payroll categories, the super contributions cap
        /// flag and the register lookup. The PayRunContext is built here only to produce that
        /// register lookup. The timesheets and edited line it carries are not passed on.
        /// </summary>
        private static Dependency GetDependency(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData, IEmployeePaymentTemplateFinancialLine editedLine)
        {
            // The employee is found by the template's EmployeeId, so the context tree must hold
            // details for that employee.
            var employeePayrollDetails = context.GetEmployeePayrollDetailsByEmployeeId()[employeePaymentTemplate.EmployeeId];
            var payRunContext = new PayRunContext<IEmployeePaymentTemplateFinancialLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, editedLine);

            return new Dependency(payRun,
                                  context.GetTaxTables().Values.ToList(),
                                  context.GetPayrollSettings(),
                                  context.GetEmployeePayrollDetailsByEmployeeId(),
                                  context.GetPayrollCategories(),
                                  payRunContext.GetEmployeePayrollCategoryRegisters(),
                                  context.GetIsSuperContributionsCapEnabled());
        }

        /// <summary>
        /// Sets both build flags before any line is converted, because every converter reads them.
        /// With timesheets present, _calculateAmounts stays true. With no timesheets but standard
        /// pay included, it also stays true. With no timesheets and standard pay excluded, it
        /// becomes false.
        /// </summary>
        private IEmployeePaymentTemplate CreateEmployeePaymentTemplate(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData, bool includeStandardPayAmounts)
        {
            _includeStandardPayAmounts = includeStandardPayAmounts;
            // The template is created after _includeStandardPayAmounts is set but does not depend
            // on it. Only the line converters that run later read it.
            var employeePaymentTemplate = GetNewEmployeePaymentTemplate(context, employeePayrollDetails);

            _calculateAmounts = true;
            if (employeeTimeAllocationData != null && employeeTimeAllocationData.Any())
            {
                // Each timesheet entry becomes a time allocation record on the template. ToList
                // materialises the projections before they are added.
                employeeTimeAllocationData.Select(CreatePayRunTimeAllocation).ToList().ForEach(alloc => employeePaymentTemplate.TimeAllocationData.Add(alloc));
            }
            else if (!_includeStandardPayAmounts)
            {
                _calculateAmounts = false;
            }

            // A final pay gets a reduced set of lines: default hourly wage lines plus tax. It does
            // not get the employee's full standard pay.
            if (payRun.PaymentFrequency == EmployeePaymentFrequency.Final)
            {
                ProcessLinesForFinalPay(context, payRun, employeePayrollDetails, employeeTimeAllocationData, employeePaymentTemplate);
            }
            else
            {
                ProcessLinesForStandardPay(context, payRun, employeePayrollDetails, employeeTimeAllocationData, employeePaymentTemplate);
            }

            // Rounding runs after every line exists, because it needs the complete net pay and may
            // adjust the tax line or a default wages line.
            RoundNetPay(context, employeePaymentTemplate);

            return employeePaymentTemplate;
        }

        /// <summary>
        /// Converts standard pay lines type by type in a fixed order. Each calculation receives the
        /// template as built so far. Wages, deductions and before-tax superannuation are therefore
        /// already present when tax is calculated, and tax is present for the later lines. Moving a
        /// call changes which lines those calculations can see.
        /// </summary>
        private void ProcessLinesForStandardPay(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            ProcessSalaryLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessHourlyWagesLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessUserDefinedDeductionLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessDeductionLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessUserDefinedSuperannuationDeductionBeforeTaxLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessSuperannuationDeductionBeforeTaxLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessTaxLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessUserDefinedEntitlementLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessUserDefinedSuperannuationDeductionAfterTaxLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessUserDefinedSuperannuationExpenseLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessEntitlementLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessExpenseLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessSuperannuationDeductionAfterTaxLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
            ProcessSuperannuationExpenseLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);

            // Each standard pay line must have produced exactly one template line. A source line
            // whose type none of the fourteen processors handles leaves the counts unequal and
            // throws, after the lines have already been added.
            if (employeePaymentTemplate.Lines.Count != employeePayrollDetails.StandardPay.Count)
            {
                throw new HuxleyApplicationException("Unable to process all line types in employeePayrollDetails");
            }
        }

        /// <summary>
        /// Builds a final pay from the payroll categories that GetDefaultFinalPayPayrollCategories
        /// selects for the run's termination reason. TerminationReason must be set, because .Value
        /// on an empty nullable throws InvalidOperationException. Hourly lines are added before tax
        /// so the tax calculation can see them. No line-count check is made on this path.
        /// </summary>
        private void ProcessLinesForFinalPay(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            var payrollCategories = PayrollUtility.GetDefaultFinalPayPayrollCategories
                (
                    context.GetPayrollCategories().Values.ToList(),
                    payRun.TerminationReason.Value
                );

            // Only hourly wage categories from the selected set become lines. Their hours and
            // amount start at zero, for the user to fill in.
            ProcessFinalPayHourlyWagesLines(payrollCategories, employeePayrollDetails, employeePaymentTemplate);
            ProcessTaxLines(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData);
        }

        /// <summary>
        /// Starts a fresh template carrying the employee's id, category, memo and mapped delivery
        /// status, the current user's default cheque-printed choice, the formatted address and, for
        /// direct credit, the payment allocations. It reads Employee.Address, so the details record
        /// must have an Employee with an address.
        /// </summary>
        private IEmployeePaymentTemplate GetNewEmployeePaymentTemplate(Tree<IBusinessOperation> context, IEmployeePayrollDetailProjection employeePayrollDetails)
        {
            IEmployeePaymentTemplate employeePaymentTemplate = JalviBexDynamicType<IEmployeePaymentTemplate>.NewInstance();
            employeePaymentTemplate.EmployeeId = employeePayrollDetails.EmployeeId;
            employeePaymentTemplate.CategoryId = employeePayrollDetails.CategoryId;
            employeePaymentTemplate.Memo = employeePayrollDetails.Memo;
            employeePaymentTemplate.DeliveryStatus = _deliveryStatusMapper[employeePayrollDetails.PaySlipDelivery];

            // The cheque-printed default comes from the current user's preferences, not from the
            // employee, so two users can start the same employee's template differently.
            IUserPreferencesProjection currentUserPreferences = context.GetCurrentUserPreferences();
            employeePaymentTemplate.ChequeAlreadyPrinted = currentUserPreferences.DefaultChequeAlreadyPrinted;
            employeePaymentTemplate.Address = employeePayrollDetails.Employee.Address.FullAddress();

            AssignPaymentAllocationsFromEmployeeToTemplate(employeePaymentTemplate, employeePayrollDetails.Employee);

            return employeePaymentTemplate;
        }

        /// <summary>
        /// Copies the timesheet id, activity slip id and hours into a new time allocation record.
        /// The hours are stored as HoursPaid.
        /// </summary>
        private static IPayRunTimeAllocationData CreatePayRunTimeAllocation(ITimesheetEntryCalculationProjection timesheetEntryCalculationProjection)
        {
            var alloc = JalviBexDynamicType<IPayRunTimeAllocationData>.NewInstance();
            alloc.TimeSheetId = timesheetEntryCalculationProjection.TimesheetId;
            alloc.ActivitySlipId = timesheetEntryCalculationProjection.ActivitySlipId; 
            alloc.HoursPaid = timesheetEntryCalculationProjection.Hours;
            return alloc;
        }

        /// <summary>
        /// Does nothing when the RoundNetPay setting is 1 or less. Otherwise it computes net pay
        /// from the current lines and lets AdjustLine apply the rounding to a single line.
        /// </summary>
        private void RoundNetPay(Tree<IBusinessOperation> context, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            var payrollSettings = context.GetPayrollSettings();
            
            if (payrollSettings.RoundNetPay <= 1)
                return;

            // These three queries are lazy. They are enumerated inside NetPayRawAmount and
            // AdjustLine, so they reflect Lines at that moment.
            var templateLines = employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateLine>();
            var templateHourlyWages = employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateHourlyWagesLine>();
            var templateTaxes = employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateTaxLine>();

            var netPayRawAmount = NetPayRawAmount(employeePaymentTemplate, templateLines, templateHourlyWages, templateTaxes);

            AdjustLine(netPayRawAmount, payrollSettings, templateTaxes, templateLines, templateHourlyWages);          
        }

        /// <summary>
        /// Chooses one line to absorb the rounding, in priority order. First is the first tax line,
        /// with false passed to RoundToCents. If there is none, the wages line in the default
        /// salary category is used; if that is missing too, the hourly wages line in the default
        /// hourly category. Those two both pass true. If none of these lines exists, the template
        /// stays unrounded.
        /// </summary>
        private static void AdjustLine( decimal netPayRawAmount, IPayrollSettingsProjection payrollSettings, IEnumerable<IEmployeePaymentTemplateTaxLine> templateTaxes, IEnumerable<IEmployeePaymentTemplateLine> templateWages, IEnumerable<IEmployeePaymentTemplateHourlyWagesLine> templateHourlyWages )
        {
            if (templateTaxes.Any())
            {
                // Only the first tax line is adjusted. Any further tax lines keep their calculated
                // amounts.
                var templateTaxLine = templateTaxes.First();
              
                templateTaxLine.Amount.Value = RoundingUtility.RoundToCents(templateTaxLine.Amount.Value, netPayRawAmount, payrollSettings.RoundNetPay, false);

                return;
            }

            // The fallback wages line must match DefaultSalaryWagesPayrollCategoryId. Wage lines
            // in other categories never absorb rounding.
            var templateWagesLine = templateWages.FirstOrDefault(l => l.PayrollCategoryId == payrollSettings.DefaultSalaryWagesPayrollCategoryId);

            if (templateWagesLine != null)
            {
                templateWagesLine.Amount.Value = RoundingUtility.RoundToCents(templateWagesLine.Amount.Value, netPayRawAmount, payrollSettings.RoundNetPay, true);
                
                return;
            }

            var templateHourlyWagesLine = templateHourlyWages.FirstOrDefault(l => l.HourlyWagesPayrollCategoryId == payrollSettings.DefaultHourlyWagesPayrollCategoryId);
            
            if (templateHourlyWagesLine == null)
                return;

            templateHourlyWagesLine.Amount.Value = RoundingUtility.RoundToCents(templateHourlyWagesLine.Amount.Value, netPayRawAmount, payrollSettings.RoundNetPay, true);
        }

        /// <summary>
        /// Computes net pay before rounding: wages plus hourly wages, minus deductions, both kinds
        /// of superannuation deduction, and taxes. Expense, superannuation expense and entitlement
        /// lines are not counted. For example, wages 1000, hourly 200, deductions 50, before-tax
        /// super 30, after-tax super 20 and tax 250 give 850.
        /// </summary>
        private static decimal NetPayRawAmount( IEmployeePaymentTemplate employeePaymentTemplate, IEnumerable<IEmployeePaymentTemplateLine> templateWages, IEnumerable<IEmployeePaymentTemplateHourlyWagesLine> templateHourlyWages, IEnumerable<IEmployeePaymentTemplateTaxLine> templateTaxes )
        {
            var templateDeductions = employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateDeductionLine>();
            var templateSuperannuationDeductionBeforeTax = employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>();
            var templateSuperannuationDeductionAfterTax = employeePaymentTemplate.Lines.OfType<IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>();

            return templateWages.Sum(l => l.Amount.Value) +
                templateHourlyWages.Sum(l => l.Amount.Value) -
                templateDeductions.Sum(l => l.Amount.Value) -
                templateSuperannuationDeductionBeforeTax.Sum(l => l.Amount.Value) -
                templateSuperannuationDeductionAfterTax.Sum(l => l.Amount.Value) -
                templateTaxes.Sum(l => l.Amount.Value);
        }

        /// <summary>
        /// Refreshes job allocations for financial lines that have exactly one allocation whose
        /// amount no longer equals the line's amount. Lines with zero or several allocations are
        /// left as they are. For example, a line at 100 with one allocation of 100 that is
        /// recalculated to 120 gets a new allocation of 120 for the same job.
        /// </summary>
        private void UpdateFinancialLinesJobAllocations(IEmployeePaymentTemplate template, Dictionary<IEmployeePaymentTemplateFinancialLine, decimal> initialAmounts)
        {
            foreach (var line in template.Lines.OfType<IEmployeePaymentTemplateFinancialLine>().Where(a => a.JobAllocationList.Count == 1 && a.JobAllocationList[0].Amount.Value != a.Amount.Value))
            {
                // Every line passing the filter must have been present when the snapshot was
                // taken, because the indexer looks it up. A line whose amount did not change keeps
                // its differing allocation, so a split the user set on an unchanged line survives.
                if (line.Amount.Value != initialAmounts[line])
                {
                    var jobId = line.JobAllocationList.First().JobId;
                    // The single allocation is replaced rather than edited. The new allocation
                    // keeps the old JobId and takes the line's current amount.
                    line.JobAllocationList.Clear();
                    line.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(jobId, line.Amount.Value));
                }
            }
        }

        /// <summary>
        /// Recomputes the hourly line's Rate from its hourly wages payroll category and the
        /// employee's details, using the same HourlyWageLineCalculation as template building. The
        /// edit methods call it after amounts are recalculated.
        /// </summary>
        private void UpdateHourlyWageRate(Tree<IBusinessOperation> context, IEmployeePaymentTemplate template, IEmployeePaymentTemplateHourlyWagesLine hourlyWageLine)
        {
            var category = context.GetPayrollCategories()[hourlyWageLine.HourlyWagesPayrollCategoryId];
            var ed = context.GetEmployeePayrollDetailsByEmployeeId()[template.EmployeeId];

            var calculation = new HourlyWageLineCalculation(category, ed);
            var hourlyRate = calculation.CalculateRate();
            hourlyWageLine.Rate = hourlyRate;
        }

        /// <summary>
        /// A null EmployeePaymentMethod becomes the enum's default value. Allocations are copied
        /// only for direct credit, and only when the employee has a non-null allocation collection.
        /// Each copy keeps the employee's key.
        /// </summary>
        private void AssignPaymentAllocationsFromEmployeeToTemplate(IEmployeePaymentTemplate employeePaymentTemplate, IEmployeeProjection employee)
        {
            employeePaymentTemplate.PaymentMethod = employee.EmployeePaymentMethod.GetValueOrDefault();

            if (employeePaymentTemplate.PaymentMethod == Huxley.API.Enums.Payroll.PaymentMethodEmployee.DirectCredit && employee.PayAllocations != null)
            {
                foreach (var payAllocation in employee.PayAllocations)
                {
                    var employeePayAllocation = payAllocation.Value;
                    // Each allocation's amount and type are copied as they are. Its banking
                    // details pass through GetNewBankingDetails before being stored on the
                    // template allocation.
                    var employeePaymentTemplateAllocation = GetNewEmployeePaymentTemplateAllocation(employeePayAllocation.AllocationAmount, employeePayAllocation.AllocationType, employeePayAllocation.BankingDetails);
                    employeePaymentTemplate.EmployeePaymentTemplateAllocations.Add(payAllocation.Key, employeePaymentTemplateAllocation);
                }
            }
        }

        /// <summary>
        /// Creates a template allocation holding the given amount and type, with banking details
        /// taken through CloneFactory.Copy.
        /// </summary>
        private IEmployeePaymentTemplateAllocation GetNewEmployeePaymentTemplateAllocation(decimal amount, AllocationType allocationType, IBankingDetails bankingDetails)
        {
            IEmployeePaymentTemplateAllocation newEmployeePaymentTemplateAllocation = JalviBexDynamicType<IEmployeePaymentTemplateAllocation>.NewInstance();
            newEmployeePaymentTemplateAllocation.AllocationAmount = amount;
            newEmployeePaymentTemplateAllocation.AllocationType = allocationType;
            newEmployeePaymentTemplateAllocation.BankingDetails = GetNewBankingDetails(bankingDetails);
            return newEmployeePaymentTemplateAllocation;
        }

        private IBankingDetails GetNewBankingDetails(IBankingDetails bankingDetails)
        {
            return CloneFactory.Copy<IBankingDetails, IBankingDetails, IBankingDetails>(bankingDetails);
        }


        /// <summary>
        /// Generic driver for one line type. It picks the standard pay lines of type TDetailsLine,
        /// converts each one with its own PayRunContext and appends the result to the template. The
        /// Select is lazy, so each conversion runs during the foreach and sees lines appended by
        /// earlier conversions of the same type.
        /// </summary>
        private static IEnumerable<TDetailsLine> ProcessLines<TDetailsLine, TTemplateLine>(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData, Func<PayRunContext<TDetailsLine>, TTemplateLine> conversionFunction) where TTemplateLine : IEmployeePaymentTemplateLineBase
        {
            var epdLines = employeePayrollDetails.StandardPay.OfType<TDetailsLine>();
            var templateLines = epdLines.Select(l => conversionFunction(new PayRunContext<TDetailsLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, l)));

            foreach (var templateLine in templateLines)
            {
                employeePaymentTemplate.Lines.Add(templateLine);
            }
            // The returned value is the filtered source sequence, still lazy, not the template
            // lines that were created.
            return epdLines;
        }

        /// <summary>
        /// The wrappers below only fix the source type, the template type and the converter. Two
        /// source types can share one template type; for example, standard and user-defined
        /// entitlement lines both produce IEmployeePaymentTemplateEntitlementLine.
        /// </summary>
        private IEnumerable<IEmployeePayrollDetailsEntitlementLine> ProcessEntitlementLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsEntitlementLine, IEmployeePaymentTemplateEntitlementLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateEntitlementLine);
        }

        private IEnumerable<IEmployeePayrollDetailsSuperannuationExpenseLine> ProcessSuperannuationExpenseLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsSuperannuationExpenseLine, IEmployeePaymentTemplateSuperannuationExpenseLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateSuperannuationExpenseLine);
        }

        private IEnumerable<IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine> ProcessSuperannuationDeductionBeforeTaxLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine, IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateSuperannuationDeductionBeforeTaxLine);
        }

        private IEnumerable<IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine> ProcessSuperannuationDeductionAfterTaxLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine, IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateSuperannuationDeductionAfterTaxLine);
        }

        private IEnumerable<IEmployeePayrollDetailsExpenseLine> ProcessExpenseLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsExpenseLine, IEmployeePaymentTemplateExpenseLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateExpenseLine);
        }

        private IEnumerable<IEmployeePayrollDetailsDeductionLine> ProcessDeductionLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            // Standard deductions are calculated by Deduction when _calculateAmounts is true.
            // User-defined deductions, which produce the same template type, use the stored amount
            // instead.
            return ProcessLines<IEmployeePayrollDetailsDeductionLine, IEmployeePaymentTemplateDeductionLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateDeductionLine);
        }

        private IEnumerable<IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine> ProcessUserDefinedSuperannuationExpenseLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine, IEmployeePaymentTemplateSuperannuationExpenseLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateUserDefinedSuperannuationExpenseLine);
        }

        private IEnumerable<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine> ProcessUserDefinedSuperannuationDeductionBeforeTaxLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine, IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateUserDefinedSuperannuationDeductionBeforeTaxLine);
        }

        private IEnumerable<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine> ProcessUserDefinedSuperannuationDeductionAfterTaxLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine, IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateUserDefinedSuperannuationDeductionAfterTaxLine);
        }

        private IEnumerable<IEmployeePayrollDetailsUserDefinedDeductionLine> ProcessUserDefinedDeductionLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsUserDefinedDeductionLine, IEmployeePaymentTemplateDeductionLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateUserDefinedDeductionLine);
        }


        private IEnumerable<IEmployeePayrollDetailsUserDefinedEntitlementLine> ProcessUserDefinedEntitlementLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsUserDefinedEntitlementLine, IEmployeePaymentTemplateEntitlementLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateUserDefinedEntitlementLine);
        }

        /// <summary>
        /// Used by both the standard and the final pay paths. Its position after the wage and
        /// deduction processors is what lets tax see those lines.
        /// </summary>
        private IEnumerable<IEmployeePayrollDetailsTaxLine> ProcessTaxLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsTaxLine, IEmployeePaymentTemplateTaxLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateTaxTemplateLine);
        }

        private IEnumerable<IEmployeePayrollDetailsHourlyWagesLine> ProcessHourlyWagesLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsHourlyWagesLine, IEmployeePaymentTemplateHourlyWagesLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateHourlyWagesLine);
        }

        private IEnumerable<IEmployeePayrollDetailsWagesLine> ProcessSalaryLines(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData)
        {
            return ProcessLines<IEmployeePayrollDetailsWagesLine, IEmployeePaymentTemplateLine>(context, payRun, employeePayrollDetails, employeePaymentTemplate, employeeTimeAllocationData, CreateSalaryLine);
        }

        /// <summary>
        /// Adds a line with zero hours and zero amount for each hourly wage category in the final
        /// pay set. Categories of any other type or wage type are skipped.
        /// </summary>
        private void ProcessFinalPayHourlyWagesLines(IEnumerable<IPayrollCategoryProjection> payrollCategories, IEmployeePayrollDetailProjection employeePayrollDetails, IEmployeePaymentTemplate employeePaymentTemplate)
        {
            payrollCategories.Where(p => IsHourlyWagePayrollCategory(p)).ForEach(
                p => employeePaymentTemplate.Lines.Add(CreateFinalPayHourlyWagesLine(employeePayrollDetails, p)));
        }

        private static bool IsHourlyWagePayrollCategory(IPayrollCategoryProjection payrollCategory)
        {
            // A null WageType is compared as the enum's default value. Non-wage categories fail
            // the first test regardless of WageType.
            return payrollCategory.Type == PayrollCategoryType.Wage && payrollCategory.WageType.GetValueOrDefault() == WagePayrollCategoryType.Hourly;
        }

        
        /// <summary>
        /// Builds a salary line. With standard pay included, the amount is the stored amount times
        /// the pay run's LeaveInAdvancePeriod plus StandardPayPeriod; for example, 1000 with
        /// periods 1 and 2 gives 3000. This amount is not rounded here, unlike the user-defined
        /// lines. It can then be reduced by automatic adjustments.
        /// </summary>
        private IEmployeePaymentTemplateLine CreateSalaryLine(PayRunContext<IEmployeePayrollDetailsWagesLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateLine>.NewInstance();
            // The account comes from the wages category if it has one; otherwise the employee's
            // wages expense account is used.
            templateLine.AccountId = GetTemplateLineAccountId(context.Context, context.SourcePayrollDetailsLine, context.EmployeePayrollDetails);
            templateLine.PayrollCategoryId = context.SourcePayrollDetailsLine.WagesPayrollCategoryId;

            var templateLineAmount = 0m;
            if ( _includeStandardPayAmounts )
            {
                templateLineAmount = context.SourcePayrollDetailsLine.Amount.GetValueOrDefault() * (context.PayRun.LeaveInAdvancePeriod + context.PayRun.StandardPayPeriod);
            }
            
            // Automatic adjustment applies only to salaried employees, only on the default salary
            // wages category and only when the employee has unallocated timesheets.
            if (context.EmployeePayrollDetails.PayBasis == EmployeePayBasis.Salary)
            {
                // Calculate any automatic adjustments from Unallocated Time:
                var payrollSettings = context.Context.GetPayrollSettings();

                if (templateLine.PayrollCategoryId == payrollSettings.DefaultSalaryWagesPayrollCategoryId &&
                    context.UnallocatedTimesheetProjections.Count > 0)
                {
                    templateLineAmount = ApplyAutomaticAdjustmentsToAmount(context, templateLineAmount);
                }
            }
            
            templateLine.Amount.Value = templateLineAmount;

            // AmendedAmount starts equal to the final computed amount, including any automatic
            // adjustment.
            templateLine.AmendedAmount = templateLineAmount;

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                // When the source line names a job, the whole line amount is allocated to that
                // job.
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Reduces a salary amount by the value of unallocated timesheets whose categories
        /// auto-adjust the base. Each such timesheet is valued at hours times its rate and rounded
        /// to cents before summing. The result never goes below zero. For example, 2000 less 8
        /// hours at 37.50 (300) gives 1700; timesheets worth 2500 give 0.
        /// </summary>
        private static decimal ApplyAutomaticAdjustmentsToAmount(PayRunContext<IEmployeePayrollDetailsWagesLine> context, decimal amount)
        {

            // The base hourly value for a salary is the annual salary divided by the pays per
            // year, then by WeeklyPayPeriodHours. For example, 52000 with 26 pays and 76 hours
            // gives about 26.3158. A zero divisor makes the decimal division throw
            // DivideByZeroException.
            decimal wagesAutoAmount = context.EmployeePayrollDetails.PayBasis == EmployeePayBasis.Hourly
                                    ? context.EmployeePayrollDetails.HourlyRate
                                    : context.EmployeePayrollDetails.AnnualSalary / Huxley.Utilities.PayrollUtility.NumberOfPaysPerYear( ( int ) context.EmployeePayrollDetails.PayFrequency ) / context.EmployeePayrollDetails.WeeklyPayPeriodHours;

            var totalTimesheets = 0m;

            foreach (var unallocatedTimesheet in context.UnallocatedTimesheetProjections)
            {
                // A timesheet with no hourly wages category is looked up under id 0.
                var pc = context.Context.GetPayrollCategories()[unallocatedTimesheet.HourlyWagesPayrollCategoryId.GetValueOrDefault()];

                // Categories with AutoAdjustBase null or false leave the salary untouched for that
                // timesheet.
                if (!pc.AutoAdjustBase.GetValueOrDefault())
                    continue;

                // Fixed-rate categories use their own FixedHourlyPayRate. Other categories scale
                // the base by PayRateMultiplier; for example, 1.5 × 25 gives 37.50. A null result
                // counts as 0 in the sum below.
                var hourlyWagesPayRate = pc.PayRate == HourlyWagesPayRate.FixedRate ? pc.FixedHourlyPayRate : pc.PayRateMultiplier * wagesAutoAmount;

                totalTimesheets += RoundingUtility.Round(unallocatedTimesheet.Hours * hourlyWagesPayRate.GetValueOrDefault(), 2);
            }

            return Math.Max(amount - totalTimesheets, 0);
        }

        /// <summary>
        /// Builds a superannuation expense line. It needs both an AccountId and an ExpenseAccountId
        /// on the category; the helpers throw if either is missing. The amount comes from
        /// SuperannuationExpense, which also takes the super contributions cap flag.
        /// </summary>
        private IEmployeePaymentTemplateSuperannuationExpenseLine CreateSuperannuationExpenseLine(PayRunContext<IEmployeePayrollDetailsSuperannuationExpenseLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateSuperannuationExpenseLine>.NewInstance();
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.SuperannuationExpensePayrollCategoryId);
            templateLine.SuperannuationExpensePayrollCategoryId = context.SourcePayrollDetailsLine.SuperannuationExpensePayrollCategoryId;
            templateLine.ExpenseAccountId = GetSuperannuationExpensePayrollCategoryAccount(context.Context, context.SourcePayrollDetailsLine.SuperannuationExpensePayrollCategoryId);

            // When _calculateAmounts is false, no amount is set here, and the job allocation below
            // takes whatever amount the new line already holds.
            if (_calculateAmounts)
            {
                var calculation = new SuperannuationExpense(context.PayRun, context.Context.GetPayrollSettings(),
                                                            context.Context.GetEmployeePayrollDetailsByEmployeeId(),
                                                            context.Context.GetPayrollCategories(),
                                                            context.GetEmployeePayrollCategoryRegisters(),
                                                            context.Context.GetIsSuperContributionsCapEnabled());
                // The calculation receives the template as built so far, so it sees wages,
                // deductions and tax added earlier in ProcessLinesForStandardPay.
                templateLine.Amount.Value = calculation.CalculateAmount(context.EmployeePaymentTemplate, context.SourcePayrollDetailsLine.SuperannuationExpensePayrollCategoryId);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Builds a before-tax superannuation deduction line. The amount comes from
        /// SuperannuationDeductionBeforeTax, computed against the template as built so far, and
        /// only when _calculateAmounts is true.
        /// </summary>
        private IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine CreateSuperannuationDeductionBeforeTaxLine(PayRunContext<IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine > context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>.NewInstance();
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.SuperannuationDeductionBeforeTaxPayrollCategoryId);
            templateLine.SuperannuationDeductionBeforeTaxPayrollCategoryId = context.SourcePayrollDetailsLine.SuperannuationDeductionBeforeTaxPayrollCategoryId;

            if (_calculateAmounts)
            {
                var calculation = new SuperannuationDeductionBeforeTax(context.PayRun, context.Context.GetPayrollSettings(),
                                                                context.Context.GetEmployeePayrollDetailsByEmployeeId(),
                                                                context.Context.GetPayrollCategories(),
                                                                context.GetEmployeePayrollCategoryRegisters()
                                                                );
                templateLine.Amount.Value = calculation.CalculateAmount(context.EmployeePaymentTemplate, context.SourcePayrollDetailsLine.SuperannuationDeductionBeforeTaxPayrollCategoryId);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Builds an after-tax superannuation deduction line, the same way as the before-tax
        /// version but with SuperannuationDeductionAfterTax. Because it runs after tax, that
        /// calculation can see the tax line.
        /// </summary>
        private IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine CreateSuperannuationDeductionAfterTaxLine(PayRunContext<IEmployeePayrollDetailsSuperannuationDeductionAfterTaxLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>.NewInstance();
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.SuperannuationDeductionAfterTaxPayrollCategoryId);
            templateLine.SuperannuationDeductionAfterTaxPayrollCategoryId = context.SourcePayrollDetailsLine.SuperannuationDeductionAfterTaxPayrollCategoryId;

            if (_calculateAmounts)
            {
                var calculation = new SuperannuationDeductionAfterTax(context.PayRun, context.Context.GetPayrollSettings(),
                                                               context.Context.GetEmployeePayrollDetailsByEmployeeId(),
                                                               context.Context.GetPayrollCategories(),
                                                               context.GetEmployeePayrollCategoryRegisters()
                                                               );
                templateLine.Amount.Value = calculation.CalculateAmount(context.EmployeePaymentTemplate, context.SourcePayrollDetailsLine.SuperannuationDeductionAfterTaxPayrollCategoryId);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// User-defined lines take their amount straight from the stored amount times the pay run's
        /// LeaveInAdvancePeriod plus StandardPayPeriod, rounded to cents; for example, 10.123 × 3 =
        /// 30.369 becomes 30.37. They depend only on _includeStandardPayAmounts, not on
        /// _calculateAmounts.
        /// </summary>
        private IEmployeePaymentTemplateSuperannuationExpenseLine CreateUserDefinedSuperannuationExpenseLine(PayRunContext<IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateSuperannuationExpenseLine>.NewInstance();
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.SuperannuationExpensePayrollCategoryId);
            templateLine.ExpenseAccountId = GetSuperannuationExpensePayrollCategoryAccount(context.Context, context.SourcePayrollDetailsLine.SuperannuationExpensePayrollCategoryId);
            templateLine.SuperannuationExpensePayrollCategoryId = context.SourcePayrollDetailsLine.SuperannuationExpensePayrollCategoryId;

            if (_includeStandardPayAmounts)
            {
                templateLine.Amount.Value = (context.SourcePayrollDetailsLine.Amount.GetValueOrDefault() * (context.PayRun.LeaveInAdvancePeriod + context.PayRun.StandardPayPeriod)).Round(2);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Builds a user-defined before-tax superannuation deduction. It produces the same template
        /// type as the calculated version, but its amount is the scaled stored amount, rounded to
        /// cents.
        /// </summary>
        private IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine CreateUserDefinedSuperannuationDeductionBeforeTaxLine(PayRunContext<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>.NewInstance();
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.SuperannuationDeductionBeforeTaxPayrollCategoryId);
            templateLine.SuperannuationDeductionBeforeTaxPayrollCategoryId = context.SourcePayrollDetailsLine.SuperannuationDeductionBeforeTaxPayrollCategoryId;


            if (_includeStandardPayAmounts)
            {
                templateLine.Amount.Value = (context.SourcePayrollDetailsLine.Amount.GetValueOrDefault() * (context.PayRun.LeaveInAdvancePeriod + context.PayRun.StandardPayPeriod)).Round(2);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Builds a user-defined after-tax superannuation deduction line, with its amount scaled
        /// from the stored amount when standard pay is included. Unlike the user-defined expense
        /// line, it has no expense account.
        /// </summary>
        private IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine CreateUserDefinedSuperannuationDeductionAfterTaxLine(PayRunContext<IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>.NewInstance();
            templateLine.SuperannuationDeductionAfterTaxPayrollCategoryId = context.SourcePayrollDetailsLine.SuperannuationDeductionAfterTaxPayrollCategoryId;
            var payrollCategoryAccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.SuperannuationDeductionAfterTaxPayrollCategoryId);
            templateLine.AccountId = payrollCategoryAccountId;

            if (_includeStandardPayAmounts)
            {
                templateLine.Amount.Value = (context.SourcePayrollDetailsLine.Amount.GetValueOrDefault() * (context.PayRun.LeaveInAdvancePeriod + context.PayRun.StandardPayPeriod)).Round(2);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Entitlement lines carry hours, not an amount, and get no account and no job allocation.
        /// Their hours come from the Entitlement calculation, and only when _calculateAmounts is
        /// true.
        /// </summary>
        private IEmployeePaymentTemplateEntitlementLine CreateEntitlementLine(PayRunContext<IEmployeePayrollDetailsEntitlementLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateEntitlementLine>.NewInstance();
            templateLine.EntitlementPayrollCategoryId = context.SourcePayrollDetailsLine.EntitlementPayrollCategoryId;

            var pc = GetPayrollCategory(context.Context, templateLine.EntitlementPayrollCategoryId);

            if (_calculateAmounts)
            {
                var calculation = new Entitlement(context.PayRun, context.Context.GetPayrollSettings(),
                                                                    context.Context.GetEmployeePayrollDetailsByEmployeeId(),
                                                                    context.Context.GetPayrollCategories(),
                                                                    context.GetEmployeePayrollCategoryRegisters()
                                                                  );
                templateLine.Hours = calculation.CalculateHours(context.EmployeePaymentTemplate, context.SourcePayrollDetailsLine.EntitlementPayrollCategoryId);
            }
            return templateLine;
        }

        /// <summary>
        /// Scales the stored hours by the pay run's LeaveInAdvancePeriod plus StandardPayPeriod and
        /// rounds to three decimals; for example, 7.6 × 2 gives 15.2. When standard pay is
        /// excluded, Hours is not set.
        /// </summary>
        private IEmployeePaymentTemplateEntitlementLine CreateUserDefinedEntitlementLine(PayRunContext<IEmployeePayrollDetailsUserDefinedEntitlementLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateEntitlementLine>.NewInstance();
            templateLine.EntitlementPayrollCategoryId = context.SourcePayrollDetailsLine.EntitlementPayrollCategoryId;

            if (_includeStandardPayAmounts)
            {
                templateLine.Hours = (context.SourcePayrollDetailsLine.Hours.GetValueOrDefault() * (context.PayRun.LeaveInAdvancePeriod + context.PayRun.StandardPayPeriod)).Round(3);
            }

            return templateLine;
        }

        /// <summary>
        /// Builds a standard deduction line. The amount is calculated by Deduction against the
        /// template as built so far. Wages are already present by then, because the salary and
        /// hourly processors run first.
        /// </summary>
        private IEmployeePaymentTemplateDeductionLine CreateDeductionLine(PayRunContext<IEmployeePayrollDetailsDeductionLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateDeductionLine>.NewInstance();
            templateLine.DeductionPayrollCategoryId = context.SourcePayrollDetailsLine.DeductionPayrollCategoryId;
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.DeductionPayrollCategoryId);

            if (_calculateAmounts)
            {
                var calculation = new Deduction(context.PayRun, context.Context.GetPayrollSettings(),
                                                context.Context.GetEmployeePayrollDetailsByEmployeeId(),
                                                context.Context.GetPayrollCategories(),
                                                context.GetEmployeePayrollCategoryRegisters()
                                               );
                templateLine.Amount.Value = calculation.CalculateAmount(context.EmployeePaymentTemplate, context.SourcePayrollDetailsLine.DeductionPayrollCategoryId);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Builds a user-defined deduction line. It has the same template type as a calculated
        /// deduction, but its amount is the stored amount scaled by the pay periods and rounded to
        /// cents.
        /// </summary>
        private IEmployeePaymentTemplateDeductionLine CreateUserDefinedDeductionLine(PayRunContext<IEmployeePayrollDetailsUserDefinedDeductionLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateDeductionLine>.NewInstance();
            templateLine.DeductionPayrollCategoryId = context.SourcePayrollDetailsLine.DeductionPayrollCategoryId;
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.DeductionPayrollCategoryId);


            if (_includeStandardPayAmounts)
            {
                templateLine.Amount.Value = (context.SourcePayrollDetailsLine.Amount.GetValueOrDefault() * (context.PayRun.LeaveInAdvancePeriod + context.PayRun.StandardPayPeriod)).Round(2);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Builds an hourly wages line from the standard hours and amount plus any unallocated
        /// timesheets in the same category. Rate, hours, amount, the amended copies, an optional
        /// entitlement link and per-job allocations are all set here.
        /// </summary>
        private IEmployeePaymentTemplateHourlyWagesLine CreateHourlyWagesLine(PayRunContext<IEmployeePayrollDetailsHourlyWagesLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateHourlyWagesLine>.NewInstance();
            templateLine.HourlyWagesPayrollCategoryId = context.SourcePayrollDetailsLine.HourlyWagesPayrollCategoryId;
            templateLine.AccountId = GetTemplateHourlyLineAccountId(context.Context, context.SourcePayrollDetailsLine, context.EmployeePayrollDetails);

            // Only timesheets whose hourly wages category matches this line are counted. A
            // timesheet in another category goes to the line for that category.
            var unallocatedTimesheets = context.UnallocatedTimesheetProjections.Where(a => a.HourlyWagesPayrollCategoryId == templateLine.HourlyWagesPayrollCategoryId).ToList();
            var unallocatedHours = unallocatedTimesheets.Sum(x => x.Hours);
            // totalHours holds the pay run's StandardPayPeriod plus LeaveInAdvancePeriod. It
            // multiplies the stored standard hours and amount.
            var totalHours = context.PayRun.StandardPayPeriod + context.PayRun.LeaveInAdvancePeriod;
            var hourlyRate = new HourlyWageLineCalculation(
                                context.Context.GetPayrollCategories()[context.SourcePayrollDetailsLine.HourlyWagesPayrollCategoryId],
                                context.EmployeePayrollDetails
                                ).CalculateRate();
            // With standard pay included, 38 stored hours and 950 stored amount at one period,
            // plus 4 timesheet hours at a rate of 25, give 42 hours and 1050. Hours are rounded to
            // three decimals and the amount to cents.
            if (_includeStandardPayAmounts)
            {
                templateLine.Hours = (context.SourcePayrollDetailsLine.Hours.GetValueOrDefault() * totalHours + unallocatedHours).Round(3);
                templateLine.Amount.Value = (context.SourcePayrollDetailsLine.Amount.GetValueOrDefault() * totalHours + (hourlyRate * unallocatedHours)).Round(2);
            }
            else
            {
                // Without standard pay only the timesheet portion remains; the same 4 hours at 25
                // give 4 hours and 100.
                templateLine.Hours = unallocatedHours.Round(3);
                templateLine.Amount.Value = (hourlyRate * unallocatedHours).Round(2);
            }

            // The amended hours and amount start equal to the computed values.
            templateLine.AmendedHours = templateLine.Hours;
            templateLine.AmendedAmount = templateLine.Amount.Value;

            // Rate is stored on the line so that later edits have it available;
            // UpdateHourlyWageRate recomputes it after edits.
            templateLine.Rate = hourlyRate;

            var entitlementPayrollCategoriesThatContainThisWagesPayrollCategory = GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(context, context.EmployeePayrollDetails.EmployeeId, context.SourcePayrollDetailsLine.HourlyWagesPayrollCategoryId);
            // The line is linked to an entitlement only when exactly one of the employee's
            // entitlement categories lists this hourly category. With none or several matches, the
            // link stays unset.
            if (entitlementPayrollCategoriesThatContainThisWagesPayrollCategory.Count == 1)
            {
                templateLine.EntitlementPayrollCategoryId = entitlementPayrollCategoriesThatContainThisWagesPayrollCategory.First();
            }
            // Timesheet hours that carry a job are allocated first. The standard-pay portion is
            // then merged into the source line's job below.
            CreateJobAllocationListForTimeAllocations(unallocatedTimesheets, templateLine, hourlyRate);

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                // Looks for a timesheet allocation already booked to the source line's job, so the
                // two amounts end up in one allocation rather than two for the same job.
                var originalJobAllocation = templateLine.JobAllocationList.FirstOrDefault(ja => ja.JobId == context.SourcePayrollDetailsLine.JobId.Value);
                var previousAllocationAmount = 0m;
                if (originalJobAllocation != null)
                {
                    previousAllocationAmount = originalJobAllocation.Amount.Value;
                    templateLine.JobAllocationList.Remove(originalJobAllocation);
                }
                // The standard-pay portion is the standard amount times the periods, added to any
                // timesheet amount already booked to that job. It is added only when standard pay
                // amounts are included.
                previousAllocationAmount = ((_includeStandardPayAmounts ? context.SourcePayrollDetailsLine.Amount.GetValueOrDefault() * totalHours : 0m) + previousAllocationAmount).Round(2);

                // For example, 100 from 4 timesheet hours on job 7 plus a standard amount of 950
                // times 1 gives one job 7 allocation of 1050. Allocations for other jobs are left
                // as they are.
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, previousAllocationAmount));
            }

            return templateLine;
        }

        /// <summary>
        /// Builds one allocation per job from the timesheets that carry a job id. When several
        /// timesheets share a job, rate times hours is summed. Timesheets without a job add
        /// nothing, and a null rate counts as 0. For example, job 3 with 2 and 5 hours at 30 ends
        /// at 210.
        /// </summary>
        private void CreateJobAllocationListForTimeAllocations(IEnumerable<ITimesheetEntryCalculationProjection> timeAllocation, IEmployeePaymentTemplateHourlyWagesLine templateLine, decimal? hourlyRate)
        {
            foreach (var alloc in timeAllocation.Where(t => t.JobId.HasValue))
            {
                var originalJobAllocation = templateLine.JobAllocationList.FirstOrDefault(ja => ja.JobId == alloc.JobId);
                var previousAllocationAmount = 0m;
                if (originalJobAllocation != null)
                {
                    previousAllocationAmount = originalJobAllocation.Amount.Value;
                    templateLine.JobAllocationList.Remove(originalJobAllocation);
                }
                previousAllocationAmount = hourlyRate.GetValueOrDefault() * alloc.Hours + previousAllocationAmount;

                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(alloc.JobId.GetValueOrDefault(), previousAllocationAmount));
            }

            // Every allocation is rounded to cents once, after summing, so individual timesheet
            // amounts are not rounded separately. The dynamic cast binds the Amount.Value setter
            // at run time.
            foreach (var jobAllocation in templateLine.JobAllocationList)
            {
                ((dynamic)jobAllocation).Amount.Value = jobAllocation.Amount.Value.Round(2);
            }
        }

        /// <summary>
        /// Returns the payroll categories that are entitlements, appear among the employee's
        /// entitlement lines (standard or user-defined) and list the given hourly category as
        /// linked. The employee's details are looked up again by employeeId from the context tree.
        /// </summary>
        private IList<int> GetEmployeeEntitlementIdsWithLinkedWagesPayrollCategory(PayRunContext<IEmployeePayrollDetailsHourlyWagesLine> context, int employeeId, int hourlyWagesPayrollCategoryId)
        {
            // first get a unique list of entitlements, joined between user-defined entitlements and public ones:
            var epdLines = context.Context.GetEmployeePayrollDetailsByEmployeeId()[employeeId].StandardPay;

            var entitelementEpdIds = epdLines.OfType<IEmployeePayrollDetailsEntitlementLine>().Select(a => a.EntitlementPayrollCategoryId);
            var userDefinedEntitlementEpdIds = epdLines.OfType<IEmployeePayrollDetailsUserDefinedEntitlementLine>().Select(a => a.EntitlementPayrollCategoryId);

            // Union removes duplicates, so an id present in both entitlement line types is counted
            // once.
            var linkedEntitlementIds = entitelementEpdIds.Union(userDefinedEntitlementEpdIds).ToList();

            // Categories whose LinkedHourlyWagesPayrollCategoryIds is null are excluded before
            // Contains is called on it.
            return context.Context.GetPayrollCategories().Where(
                                                    a => a.Value.LinkedHourlyWagesPayrollCategoryIds != null &&
                                                    a.Value.LinkedHourlyWagesPayrollCategoryIds.Contains(hourlyWagesPayrollCategoryId) &&
                                                    linkedEntitlementIds.Contains( a.Key ) &&
                                                    a.Value.Type == PayrollCategoryType.Entitlement
                                                ).Select(a => a.Key).ToList();
        }

        /// <summary>
        /// Builds an expense line. The category must have both an AccountId and an
        /// ExpenseAccountId. The amount comes from Expense against the template as built so far,
        /// and only when _calculateAmounts is true.
        /// </summary>
        private IEmployeePaymentTemplateExpenseLine CreateExpenseLine(PayRunContext<IEmployeePayrollDetailsExpenseLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateExpenseLine>.NewInstance();
            templateLine.ExpensePayrollCategoryId = context.SourcePayrollDetailsLine.ExpensePayrollCategoryId;
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.ExpensePayrollCategoryId);
            templateLine.ExpenseAccountId = GetExpensePayrollCategoryAccount(context.Context, context.SourcePayrollDetailsLine.ExpensePayrollCategoryId);

            if (_calculateAmounts)
            {
                var calculation = new Expense(context.PayRun, context.Context.GetPayrollSettings(),
                                                context.Context.GetEmployeePayrollDetailsByEmployeeId(),
                                                context.Context.GetPayrollCategories(),
                                                context.GetEmployeePayrollCategoryRegisters()
                                               );
                templateLine.Amount.Value = calculation.CalculateAmount(context.EmployeePaymentTemplate, context.SourcePayrollDetailsLine.ExpensePayrollCategoryId);
            }

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }

        /// <summary>
        /// Tax is calculated even when _calculateAmounts is false. The calculation gets the
        /// template as built so far, the tax category's associated calculation category ids and the
        /// tax table chosen by the employee's TaxTableId. It therefore reflects only the lines
        /// added before it in the calling order.
        /// </summary>
        private IEmployeePaymentTemplateTaxLine CreateTaxTemplateLine(PayRunContext<IEmployeePayrollDetailsTaxLine> context)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateTaxLine>.NewInstance();
            templateLine.AccountId = GetPayrollCategoryAccountFromRepository(context.Context, context.SourcePayrollDetailsLine.TaxPayrollCategoryId);
            templateLine.TaxPayrollCategoryId = context.SourcePayrollDetailsLine.TaxPayrollCategoryId;

            var detailsById = context.Context.GetEmployeePayrollDetailsByEmployeeId();
            // The employee's details are resolved from the template's EmployeeId through
            // PayrollUtility, not taken from the context's EmployeePayrollDetails.
            var epdForEmployee = PayrollUtility.GetEmployeePayrollDetailsByEmployeeId( detailsById, context.EmployeePaymentTemplate.EmployeeId);

            var payrollCategory = PayrollUtility.GetPayrollCategoryById(context.Context.GetPayrollCategories(), context.SourcePayrollDetailsLine.TaxPayrollCategoryId);
            var associatedCalculationPayrollCategoryIds = payrollCategory.AssociatedCalculationPayrollCategoryIds;

            var taxTable = PayrollUtility.GetTaxTableById(context.Context.GetTaxTables().Values.ToList(), epdForEmployee.TaxTableId);
            var calculation = new Tax(context.PayRun,
                    context.Context.GetPayrollCategories(),
                    context.GetEmployeePayrollCategoryRegisters(),
                    associatedCalculationPayrollCategoryIds,
                    taxTable,
                    epdForEmployee,
                    context.EmployeePaymentTemplate);

            templateLine.Amount.Value = calculation.CalculateAmount();

            if (context.SourcePayrollDetailsLine.JobId != null)
            {
                templateLine.JobAllocationList.Add(GetNewEmployeePaymentTemplateLineJobAllocation(context.SourcePayrollDetailsLine.JobId.Value, templateLine.Amount.Value));
            }

            return templateLine;
        }


        /// <summary>
        /// Builds a final-pay hourly line with zero hours and zero amount. Only its Rate is
        /// computed. It gets no job allocation and no entitlement link.
        /// </summary>
        private IEmployeePaymentTemplateHourlyWagesLine CreateFinalPayHourlyWagesLine(IEmployeePayrollDetailProjection employeePayrollDetails, IPayrollCategoryProjection payrollCategory)
        {
            var templateLine = JalviBexDynamicType<IEmployeePaymentTemplateHourlyWagesLine>.NewInstance();

            templateLine.HourlyWagesPayrollCategoryId = payrollCategory.Id;
            // The category's account is used when present; otherwise the employee's wages expense
            // account.
            templateLine.AccountId = payrollCategory.AccountId ?? employeePayrollDetails.WagesExpenseAccountId;
            templateLine.Hours = 0;
            templateLine.Amount.Value = 0;

            templateLine.AmendedHours = templateLine.Hours;
            templateLine.AmendedAmount = templateLine.Amount.Value;

            templateLine.Rate = new HourlyWageLineCalculation(payrollCategory, employeePayrollDetails).CalculateRate();

            return templateLine;
        }

        /// <summary>
        /// Returns the category's AccountId and throws when the category has none.
        /// </summary>
        private int GetPayrollCategoryAccountFromRepository(Tree<IBusinessOperation> context, int payrollCategoryId)
        {
            var payrollCategory = context.GetPayrollCategories()[payrollCategoryId];
            if (payrollCategory.AccountId.HasValue)
            {
                return payrollCategory.AccountId.Value;
            }
            throw new HuxleyApplicationException("PayrollCategory must have an accountId");
        }

        /// <summary>
        /// Requires an existing category with an ExpenseAccountId and throws otherwise. The
        /// superannuation variant below performs the same checks.
        /// </summary>
        private int GetExpensePayrollCategoryAccount(Tree<IBusinessOperation> context, int payrollCategoryId)
        {
            var payrollCategory = context.GetPayrollCategories()[payrollCategoryId];
            if (payrollCategory == null)
            {
                throw new HuxleyApplicationException("PayrollCategory does not exist");
            }
            if (payrollCategory.ExpenseAccountId.HasValue)
            {
                return payrollCategory.ExpenseAccountId.Value;
            }
            throw new HuxleyApplicationException("PayrollCategory must have an accountId");
        }

        private int GetSuperannuationExpensePayrollCategoryAccount(Tree<IBusinessOperation> context, int payrollCategoryId)
        {
            var payrollCategory = context.GetPayrollCategories()[payrollCategoryId];
            if (payrollCategory == null)
            {
                throw new HuxleyApplicationException("PayrollCategory does not exist");
            }
            if (payrollCategory.ExpenseAccountId.HasValue)
            {
                return payrollCategory.ExpenseAccountId.Value;
            }
            throw new HuxleyApplicationException("PayrollCategory must have an accountId");
        }

        /// <summary>
        /// Uses the wages category's account when it has one; otherwise the employee's wages
        /// expense account.
        /// </summary>
        private int GetTemplateLineAccountId(Tree<IBusinessOperation> context, IEmployeePayrollDetailsWagesLine employeePayrollDetailsLine, IEmployeePayrollDetailProjection employeePayrollDetails)
        {
            var payrollCategory = context.GetPayrollCategories()[employeePayrollDetailsLine.WagesPayrollCategoryId];
            if (payrollCategory.AccountId.HasValue)
            {
                return payrollCategory.AccountId.Value;
            }

            // fall back to employee wages account
            return employeePayrollDetails.WagesExpenseAccountId;
        }


        /// <summary>
        /// The same account rule as GetTemplateLineAccountId, applied to the hourly wages category.
        /// </summary>
        private int GetTemplateHourlyLineAccountId(Tree<IBusinessOperation> context, IEmployeePayrollDetailsHourlyWagesLine employeePayrollDetailsLine, IEmployeePayrollDetailProjection employeePayrollDetails)
        {
            var payrollCategory = context.GetPayrollCategories()[employeePayrollDetailsLine.HourlyWagesPayrollCategoryId];
            if (payrollCategory.AccountId.HasValue)
            {
                return payrollCategory.AccountId.Value;
            }

            // fall back to employee wages account
            return employeePayrollDetails.WagesExpenseAccountId;
        }

        private IPayrollCategoryProjection GetPayrollCategory(Tree<IBusinessOperation> context, int payrollCategoryId)
        {
            var payrollCategory = context.GetPayrollCategories()[payrollCategoryId];
            return payrollCategory;
        }

        /// <summary>
        /// Creates a job allocation holding the given job id and amount. The assignments go through
        /// dynamic, so the setters are bound at run time, and a missing member fails only when the
        /// call runs.
        /// </summary>
        private IEmployeePaymentTemplateFinancialLineJobAllocation GetNewEmployeePaymentTemplateLineJobAllocation(int jobId, decimal amount)
        {
            dynamic jobAllocation = JalviBexDynamicType<IEmployeePaymentTemplateFinancialLineJobAllocation>.NewInstance();

            jobAllocation.JobId = jobId;
            jobAllocation.Amount.Value = amount;

            return jobAllocation;
        }

        /// <summary>
        /// Recalculates the edited line's own amount with the calculation class for its line type,
        /// then runs the full recalculation pass. The PayRunContext here is used only for its
        /// register lookup.
        /// </summary>
        public IEmployeePaymentTemplate CalculateAmount(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate, IEmployeePaymentTemplateFinancialLine editedLine)
        {
            var payRunContext = new PayRunContext<IEmployeePaymentTemplateFinancialLine>(context, payRun, context.GetEmployeePayrollDetailsByEmployeeId()[employeePaymentTemplate.EmployeeId], employeePaymentTemplate, new List<ITimesheetEntryCalculationProjection>(), editedLine);

            // The runtime type is tested against each line interface in turn, and only the first
            // match is calculated. A null editedLine throws at GetType. A line matching none of
            // the interfaces goes straight to the recalculation pass.
            var templateDeductionLine = editedLine.GetType();
            if (typeof(IEmployeePaymentTemplateDeductionLine).IsAssignableFrom(templateDeductionLine))
            {
                var deductionLine = editedLine as IEmployeePaymentTemplateDeductionLine;

                
                var calculation = new Deduction(payRun, context.GetPayrollSettings(),
                                            context.GetEmployeePayrollDetailsByEmployeeId(),
                                            context.GetPayrollCategories(),
                                               payRunContext.GetEmployeePayrollCategoryRegisters());
                deductionLine.Amount.Value = calculation.CalculateAmount(employeePaymentTemplate, deductionLine.DeductionPayrollCategoryId);
            }
            else if (typeof(IEmployeePaymentTemplateExpenseLine).IsAssignableFrom(templateDeductionLine))
            {
                var expenseLine = editedLine as IEmployeePaymentTemplateExpenseLine;


                var calculation = new Expense(payRun, context.GetPayrollSettings(),
                                            context.GetEmployeePayrollDetailsByEmployeeId(),
                                            context.GetPayrollCategories(),
                                            payRunContext.GetEmployeePayrollCategoryRegisters()
                                           );
                expenseLine.Amount.Value = calculation.CalculateAmount(employeePaymentTemplate, expenseLine.ExpensePayrollCategoryId);
            }
            else if (typeof(IEmployeePaymentTemplateTaxLine).IsAssignableFrom(templateDeductionLine))
            {
                var taxLine = editedLine as IEmployeePaymentTemplateTaxLine;

                var detailsById = context.GetEmployeePayrollDetailsByEmployeeId();
                var epdForEmployee = PayrollUtility.GetEmployeePayrollDetailsByEmployeeId( detailsById, employeePaymentTemplate.EmployeeId);

                // The tax category's associated calculation ids and the employee's tax table are
                // resolved here in the same way as in CreateTaxTemplateLine.
                var payrollCategory = PayrollUtility.GetPayrollCategoryById(context.GetPayrollCategories(), taxLine.TaxPayrollCategoryId);
                var associatedCalculationPayrollCategoryIds = payrollCategory.AssociatedCalculationPayrollCategoryIds;

                var taxTable = PayrollUtility.GetTaxTableById(context.GetTaxTables().Values.ToList(), epdForEmployee.TaxTableId);

                // Tax is recomputed from the template in its current edited state.
                var calculation = new Tax(payRun,
                        context.GetPayrollCategories(),
                        payRunContext.GetEmployeePayrollCategoryRegisters(),
                        associatedCalculationPayrollCategoryIds,
                        taxTable,
                        epdForEmployee,
                        employeePaymentTemplate);

                taxLine.Amount.Value = calculation.CalculateAmount();

            }
            else if (typeof(IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine).IsAssignableFrom(templateDeductionLine))
            {
                var calculationLine = editedLine as IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine;


                var calculation = new SuperannuationDeductionBeforeTax(payRun, context.GetPayrollSettings(),
                                                            context.GetEmployeePayrollDetailsByEmployeeId(),
                                                            context.GetPayrollCategories(),
                                                            payRunContext.GetEmployeePayrollCategoryRegisters()
                                                            );
                calculationLine.Amount.Value = calculation.CalculateAmount(employeePaymentTemplate, calculationLine.SuperannuationDeductionBeforeTaxPayrollCategoryId);
            }
            else if (typeof(IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine).IsAssignableFrom(templateDeductionLine))
            {
                var calculationLine = editedLine as IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine;


                var calculation = new SuperannuationDeductionAfterTax(payRun, context.GetPayrollSettings(),
                                                            context.GetEmployeePayrollDetailsByEmployeeId(),
                                                            context.GetPayrollCategories(),
                                                            payRunContext.GetEmployeePayrollCategoryRegisters()
                                                            );
                calculationLine.Amount.Value = calculation.CalculateAmount(employeePaymentTemplate, calculationLine.SuperannuationDeductionAfterTaxPayrollCategoryId);
            }
            else if (typeof(IEmployeePaymentTemplateSuperannuationExpenseLine).IsAssignableFrom(templateDeductionLine))
            {
                var calculationLine = editedLine as IEmployeePaymentTemplateSuperannuationExpenseLine;


                var calculation = new SuperannuationExpense(payRun, context.GetPayrollSettings(),
                                                            context.GetEmployeePayrollDetailsByEmployeeId(),
                                                            context.GetPayrollCategories(),
                                                            payRunContext.GetEmployeePayrollCategoryRegisters(),
                                                            context.GetIsSuperContributionsCapEnabled());
                calculationLine.Amount.Value = calculation.CalculateAmount(employeePaymentTemplate, calculationLine.SuperannuationExpensePayrollCategoryId);
            }

            // Finishes with RecalculateAmount: the Dependency recalculation, net pay rounding, the
            // job allocation refresh and, for hourly lines, the rate update. It runs with an empty
            // timesheet list.
            RecalculateAmount(context, payRun, employeePaymentTemplate, payRunContext.UnallocatedTimesheetProjections, editedLine);

            return employeePaymentTemplate;
        }

        /// <summary>
        /// Only entitlement lines are recalculated here. Any other hourly line is returned
        /// untouched, and no rounding or recalculation pass follows.
        /// </summary>
        public IEmployeePaymentTemplate CalculateHours(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate, IEmployeePaymentTemplateHourlyLine editedLine)
        {
            var payRunContext = new PayRunContext<IEmployeePaymentTemplateHourlyLine>(context, payRun, context.GetEmployeePayrollDetailsByEmployeeId()[employeePaymentTemplate.EmployeeId], employeePaymentTemplate, new List<ITimesheetEntryCalculationProjection>(), editedLine);

            var templateDeductionLine = editedLine.GetType();
            if (typeof(IEmployeePaymentTemplateEntitlementLine).IsAssignableFrom(templateDeductionLine))
            {
                var entitlementLine = editedLine as IEmployeePaymentTemplateEntitlementLine;

                var calculation = new Entitlement(payRun, context.GetPayrollSettings(),
                                                                    context.GetEmployeePayrollDetailsByEmployeeId(),
                                                                    context.GetPayrollCategories(),
                                                                    payRunContext.GetEmployeePayrollCategoryRegisters()
                                                                  );
                // The entitlement's hours are recomputed against the template as it stands, with
                // registers keyed as in GetEmployeePayrollCategoryRegisters.
                entitlementLine.Hours = calculation.CalculateHours(employeePaymentTemplate, entitlementLine.EntitlementPayrollCategoryId);

            }

            return employeePaymentTemplate;
        }
    }
}
