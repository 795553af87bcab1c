/*
 * Prepares payroll pay runs in a tree of business operations: it builds the pay run record and the
 * list of employees who qualify for it, summarises their timesheet and activity slip hours per
 * week, and checks that payroll setup exists. InitializePayRun attaches the pay run, its
 * parameters and one detail node per qualifying employee to the tree. LoadTimesheets calls
 * InitializePayRun first, then reads timesheet entries and activity slips from the tree's scoped
 * values. It stores the weekly summaries back into the scope under a named key.
 * InitializePayRunParameters fills the frequency filter from company properties before deriving
 * the pay period start, so its result is the natural input to the other two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.BusinessOperations.Core;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Every public method reads from or writes to the supplied operation tree, using the scope
    /// keys and property names below; the class keeps no state of its own between calls.
    /// </summary>
    public class PayRunService : IPayRunService
    {
        #region Constants

        /// <summary>
        /// Matched against the Name of company property projections in InitializePayRunParameters;
        /// the matching property's Value is cast to the payment frequency filter.
        /// </summary>
        public const string PropertyPaymentFrequency = "PayFreq";

        /// <summary>
        /// Matched against company property names; a stored Value of 0 sets the MultipleEmployees
        /// filter to true, and any other value sets it to false.
        /// </summary>
        public const string PropertyMultipleEmployees = "MultipleEmployees";

        /// <summary>
        /// Key under which LoadTimesheets stores its sorted list of weekly summaries; the key text
        /// differs from the constant's name, so readers must use the constant.
        /// </summary>
        public const string ScopeKeyPayrollTimesheetActivitySummaryData = "PayrollTimesheetEntryData";

        /// <summary>
        /// Scope key for the timesheet entry projections that LoadTimesheets reads.
        /// </summary>
        public const string ScopeKeyPayrollTimesheet = "PayrollTimesheet";

        /// <summary>
        /// Scope key for the activity slip projections that LoadTimesheets reads and then filters
        /// by ProviderCardId.
        /// </summary>
        public const string ScopeKeyPayrollActivitySlip = "PayrollActivitySlip";

        public const string ScopeKeyTaxTableData = "TaxTableData";

        /// <summary>
        /// Scope key for the dictionary of company property projections read by
        /// InitializePayRunParameters.
        /// </summary>
        public const string ScopeKeyCompanyProperties = "CompanyProperties";

        #endregion

        #region Public Methods

        public Tree<IBusinessOperation> InitializePayRun(Tree<IBusinessOperation> context,
                                                         IPayRunParameters payRunParameters)
        {
            Tree<IBusinessOperation> rootContext = context.AddChild(new RootPayRunOperation());

            // The pay run copies its dates, leave-in-advance periods and frequency from the
            // parameters, so those must be populated first, usually by InitializePayRunParameters.
            IPayRun payRun = JalviBexDynamicType<IPayRun>.NewInstance();

            payRun.PaymentDate = payRunParameters.PaymentDate;
            payRun.PayPeriodStart = payRunParameters.PayPeriodStart;
            payRun.PayPeriodEnd = payRunParameters.PayPeriodEnd;
            payRun.StandardPayPeriod = payRunParameters.LeaveInAdvance.StandardPayPeriod;
            payRun.LeaveInAdvancePeriod = payRunParameters.LeaveInAdvance.LeaveInAdvancePeriod;
            payRun.PaymentFrequency = payRunParameters.Filter.PaymentFrequency;
            // Standard pay is included for every scheduled frequency; only an Unscheduled run
            // leaves it out.
            payRun.IncludeStandardPay = payRunParameters.Filter.PaymentFrequency !=
                                        EmployeePaymentFrequency.Unscheduled;

            // The parameters node below becomes a child of this pay run node, not of the tree
            // passed in.
            rootContext = context.AddChild(new PayRunOperation(payRun));

            rootContext.AddChild(new PayRunParametersOperation(payRunParameters));

            // The iterator is lazy, so the filtering runs while this loop enumerates it, after the
            // nodes above have been added.
            IEnumerable<IEmployeePayrollDetailProjection> employeePayrollDetails =
                BuildEmployeePayrollDetailOperation(rootContext, payRunParameters);

            foreach (IEmployeePayrollDetailProjection employeePayrollDetail in employeePayrollDetails)
            {
                // Employee detail nodes are added to the tree that was passed in, beside the pay
                // run node, and that same tree is returned.
                context.AddChild(new EmployeePayrollDetailOperation(employeePayrollDetail));
            }

            return context;
        }

        public Tree<IBusinessOperation> LoadTimesheets(Tree<IBusinessOperation> context,
                                                       IPayRunParameters payRunParameters)
        {
            // The pay run and employee nodes must be in the tree before the scoped lookups below
            // run against it.
            context = InitializePayRun(context, payRunParameters);

            // Enumerating the iterator again repeats the same employee filtering that
            // InitializePayRun already did, so the IDs here match the employees just added.
            var employeePayrollDetails = BuildEmployeePayrollDetailOperation(context, payRunParameters);

            var employeeIds = employeePayrollDetails.Select(a => a.EmployeeId).ToArray();

            IList<ITimesheetEntryProjection> timesheetsEntriesProjections =
                context.GetScopedValue<string, IList<ITimesheetEntryProjection>>(ScopeKeyPayrollTimesheet, true);

            // Timesheet entries for employees outside the pay run are dropped before grouping.
            timesheetsEntriesProjections =
                timesheetsEntriesProjections.Where(a => employeeIds.Contains(a.EmployeeId)).ToList();

            // Activity slips are linked to an employee through ProviderCardId rather than an
            // EmployeeId field.
            List<IActivitySlipProjection> activitySlipProjections =
                context.GetScopedValue<string, IList<IActivitySlipProjection>>(ScopeKeyPayrollActivitySlip, true)
                       .Where(a => employeeIds.Contains(a.ProviderCardId))
                       .ToList();

            // Each entry date is moved back to the start of its week using the company's chosen
            // first weekday, so all entries in one week share a grouping key.
            DayOfWeek timesheetsWeekStarts =
                context.GetCompanyPreferences().UseTimesheetsWeekStarts;

            // Slips and timesheet entries are mapped to one shape in which exactly one of
            // TimeSheetId and ActivitySlipId is set, then grouped by employee and week start with
            // their hours summed. Example with Monday week starts: a 5-hour timesheet on Tuesday
            // and a 3-hour slip on Thursday of the same week form one group with sumHrs 8 and two
            // Lines.
            var weekSummaries = activitySlipProjections
                .Select(a => new
                {
                    TimeSheetId = (int?)null,
                    ActivitySlipId = (int?)a.Id,
                    EmployeeId = a.ProviderCardId,
                    Date = DateUtility.GetStartOfWeek(
                        a.Date, timesheetsWeekStarts),
                    Hours = a.UnitCount,
                    HourlyWagesPayrollCategoryId = a.HourlySalaryPayrollCategoryId,
                    JobId = a.JobId
                })
                .Concat(timesheetsEntriesProjections.Select(a => new
                {
                    TimeSheetId = (int?) a.Id,
                    ActivitySlipId = (int?) null,
                    EmployeeId = a.EmployeeId,
                    Date = DateUtility.GetStartOfWeek(
                        a.Date, timesheetsWeekStarts),
                    Hours = a.Hours,
                    HourlyWagesPayrollCategoryId = (int?) a.HourlyWagesPayrollCategoryId,
                    JobId = a.JobId
                }))
                .GroupBy(cl => new {cl.EmployeeId, cl.Date})
                .Select(gr => new {gr, sumHrs = gr.Sum(h => h.Hours)})
                .Select(a => new
                {
                    a.gr.Key.EmployeeId,
                    a.gr.Key.Date,
                    sumHrs = a.sumHrs,
                    Lines = a.gr.Select(c => c).ToArray()
                })
                .ToList();

            var summaryProjections =
                context.GetEmployeePayrollDetailsByEmployeeId();

            // One summary is built per employee per week. It covers seven days, from the week
            // start to six days later, and carries the employee's expected weekly hours for
            // comparison with the summed hours.
            List<IPayrollTimesheetSummaryProjection> payrollTimesheetSummaryProjection =
                weekSummaries
                    .Select(a =>
                    {
                        // Every grouped employee ID came from the filtered employee list, so a
                        // detail projection is expected for it here.
                        IEmployeePayrollDetailProjection details = summaryProjections[a.EmployeeId];

                        IPayrollTimesheetSummaryProjection summaryProjection =
                            JalviBexDynamicType<IPayrollTimesheetSummaryProjection>.NewInstance();

                        summaryProjection.EmployeeId = a.EmployeeId;
                        summaryProjection.EmployeeName = details.Employee.FullName();
                        summaryProjection.WageType = details.PayBasis;
                        summaryProjection.TimesheetHours = a.sumHrs;
                        summaryProjection.Weekly = GetWeeklyAmount(details);
                        summaryProjection.StartDate = DateUtility.GetStartOfWeek(a.Date, timesheetsWeekStarts);
                        summaryProjection.EndDate = summaryProjection.StartDate.AddDays(6);
                        // Each grouped line becomes a calculation line that keeps its source ID,
                        // category, hours and job. This lets later steps trace the hours back to a
                        // timesheet or a slip.
                        summaryProjection.Lines =
                            a.Lines.Select(l =>
                            {
                                ITimesheetEntryCalculationProjection cl = JalviBexDynamicType<ITimesheetEntryCalculationProjection>.NewInstance();

                                cl.TimesheetId = l.TimeSheetId;
                                cl.ActivitySlipId = l.ActivitySlipId;
                                cl.EmployeeId = l.EmployeeId;
                                cl.HourlyWagesPayrollCategoryId = l.HourlyWagesPayrollCategoryId;
                                cl.Hours = l.Hours;
                                cl.JobId = l.JobId;

                                return cl;
                            }).ToArray();
                        return summaryProjection;
                    }).OrderBy(a => a.EmployeeName).ThenBy(a => a.StartDate).ToList();

            context.SetScopedValue(ScopeKeyPayrollTimesheetActivitySummaryData,
                                   payrollTimesheetSummaryProjection);

            return context;
        }

        public PayrollSetupStatus CheckPayrollLoaded(Tree<IBusinessOperation> context)
        {
            // The status is a flag set; both problems can be reported at once, and NoError remains
            // only when neither check fails.
            var status = PayrollSetupStatus.NoError;

            IPayrollSettingsProjection projectionPayrollSetting = context.GetPayrollSettings();

            IDictionary<DefaultAccountSettingType, IDefaultAccountSettingProjection> accounts =
                context.GetDefaultAccountSettings();

            if (!PayrollLinkedAccountsExist(accounts))
            {
                status |= PayrollSetupStatus.MissingDefaultPayrollLinkedAccounts;
            }
            if (projectionPayrollSetting == null)
            {
                status |= PayrollSetupStatus.MissingPayrollSettings;
            }
            return status;
        }

        /// <summary>
        /// Returns true only when all six payroll account types are present as keys; any one
        /// missing one makes the result false.
        /// </summary>
        private bool PayrollLinkedAccountsExist(IDictionary<DefaultAccountSettingType, IDefaultAccountSettingProjection> accounts)
        {
            if (accounts.ContainsKey(DefaultAccountSettingType.PayrollCash) &&
                accounts.ContainsKey(DefaultAccountSettingType.SuperannuationLiability) &&
                accounts.ContainsKey(DefaultAccountSettingType.PAYGWithholdingsPayable) &&
                accounts.ContainsKey(DefaultAccountSettingType.PayrollPayableLiability) &&
                accounts.ContainsKey(DefaultAccountSettingType.SuperannuationExpense) &&
                accounts.ContainsKey(DefaultAccountSettingType.PayrollExpense))
            {
                return true;
            }
            return false;
        }

        public Tree<IBusinessOperation> RecordPayRun(Tree<IBusinessOperation> context,
                                                    params IEmployeePaymentTemplate[] employeePaymentTemplate)
        {
            return context;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A lazy iterator: nothing is filtered until the result is enumerated, and each new
        /// enumeration runs all the checks again against the tree.
        /// </summary>
        private IEnumerable<IEmployeePayrollDetailProjection> BuildEmployeePayrollDetailOperation(Tree<IBusinessOperation> context,
                                                                                                  IPayRunParameters parameters)
        {
            IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetails =
                context.GetEmployeePayrollDetails();

            // A specific employee ID overrides every other filter: that employee is yielded only
            // if found, visible and without termination details, and otherwise nothing is yielded.
            // The zero-pay-run flag is not consulted on this path.
            if (parameters.Filter.EmployeeId != null)
            {
                IEmployeePayrollDetailProjection payrollDetail =
                    employeePayrollDetails.Values.FirstOrDefault(
                        e => e.EmployeeId == parameters.Filter.EmployeeId);
                if (payrollDetail != null)
                {
                    if (payrollDetail.Employee.IsVisible)
                    {
                        if (payrollDetail.TerminationDetailsId == null)
                        {
                            yield return payrollDetail;
                        }
                    }
                }
            }
            else
            {
                // Computed once before the loop; an empty value list means that custom list does
                // not restrict the employees.
                bool filterByCustomList1 = parameters.Filter.CustomList1ValueIds.IsNotEmpty();
                bool filterByCustomList2 = parameters.Filter.CustomList2ValueIds.IsNotEmpty();
                bool filterByCustomList3 = parameters.Filter.CustomList3ValueIds.IsNotEmpty();

                foreach (IEmployeePayrollDetailProjection employeePayrollDetail in employeePayrollDetails.Values)
                {
                    // During an auto-sent zero pay run, hidden and terminated employees stay
                    // eligible; otherwise both are skipped.
                    if (!parameters.Filter.IsAutoSendingZeroPayRun)
                    {
                        if (!employeePayrollDetail.Employee.IsVisible)
                        {
                            continue;
                        }
                        if (employeePayrollDetail.TerminationDetailsId != null)
                        {
                            continue;
                        }
                    }

                    // An Unscheduled filter accepts employees of any pay frequency; otherwise the
                    // employee's stored frequency must convert to the filter's value.
                    if ((parameters.Filter.PaymentFrequency == EmployeePaymentFrequency.Unscheduled) ||
                        (employeePayrollDetail.PayFrequency.ConvertToEnum<EmployeePaymentFrequency>() ==
                         parameters.Filter.PaymentFrequency))
                    {
                        // A filter value of -1 for employment type or status means any value is
                        // accepted.
                        if ((int)parameters.Filter.EmploymentType == -1 || employeePayrollDetail.EmploymentBasis.ConvertToEnum<PayrollEmploymentType>() == parameters.Filter.EmploymentType)
                        {
                            if ((int)parameters.Filter.EmploymentStatus == -1 || employeePayrollDetail.EmploymentStatus.ConvertToEnum<PayrollEmploymentStatus>() == parameters.Filter.EmploymentStatus)
                            {
                                // When classification IDs are given, employees with no
                                // classification are excluded along with those whose
                                // classification is not listed.
                                if (parameters.Filter.EmploymentClassificationIds.IsNotEmpty())
                                {
                                    if ((employeePayrollDetail.EmploymentClassificationId == null) ||
                                        !employeePayrollDetail.EmploymentClassificationId.Value.
                                                              In(parameters.Filter.EmploymentClassificationIds))
                                    {
                                        continue;
                                    }
                                }

                                // The employee's value in the first custom list (ListIndex 0) is
                                // the first value whose card IDs contain the employee. It must be
                                // one of the selected IDs, and an employee with no value in that
                                // list is excluded.
                                if (filterByCustomList1)
                                {
                                    var value =
                                        context.GetCustomListValues()
                                               .Values.FirstOrDefault(v =>
                                                                      v.CardRecordIds.Contains(
                                                                          employeePayrollDetail
                                                                              .EmployeeId) &&
                                                                      v.ListIndex == 0);

                                    if ((value == null) ||
                                        (!parameters.Filter.CustomList1ValueIds.Contains(value.Id)))
                                    {
                                        continue;
                                    }
                                }

                                // Same test for the second custom list, ListIndex 1.
                                if (filterByCustomList2)
                                {
                                    var value =
                                        context.GetCustomListValues()
                                               .Values.FirstOrDefault(v =>
                                                                      v.CardRecordIds.Contains(
                                                                          employeePayrollDetail.EmployeeId) &&
                                                                      v.ListIndex == 1);

                                    if ((value == null) ||
                                        (!parameters.Filter.CustomList2ValueIds.Contains(value.Id)))
                                    {
                                        continue;
                                    }
                                }

                                // Same test for the third custom list, ListIndex 2.
                                if (filterByCustomList3)
                                {
                                    var value =
                                        context.GetCustomListValues()
                                               .Values.FirstOrDefault(v =>
                                                                      v.CardRecordIds.Contains(
                                                                          employeePayrollDetail.EmployeeId) &&
                                                                      v.ListIndex == 2);

                                    if ((value == null) ||
                                        (!parameters.Filter.CustomList3ValueIds.Contains(value.Id)))
                                    {
                                        continue;
                                    }
                                }

                                // The test is an ordinal, case-sensitive substring check of each
                                // non-empty tag value against the whole Identifiers text. With
                                // Identifiers "A12,B7", an employee tagged "B7" passes, as does
                                // one tagged "12".
                                if (!string.IsNullOrEmpty(parameters.Filter.Identifiers))
                                {
                                    // Check if the employee matches the identifiers tag matching any of the employee tags
                                    if (!context.GetEmployeeTagMappings().Values.Where(t => t.CardId == employeePayrollDetail.EmployeeId && !string.IsNullOrEmpty(t.TagValue))
                                                .Select(a => a.TagValue)
                                                .Any(t => parameters.Filter.Identifiers.IndexOf(t, StringComparison.Ordinal) >= 0))
                                    {
                                        continue;
                                    }
                                }

                                // Reached only after every active filter has passed.
                                yield return employeePayrollDetail;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the expected hours of an hourly employee to a weekly figure according to pay
        /// frequency, rounded to two decimals. Employees not paid by the hour, employees with zero
        /// hours and frequencies without a case all give 0.
        /// </summary>
        private static decimal GetWeeklyAmount(IEmployeePayrollDetailProjection details)
        {
            decimal weeklyAmount = default(decimal);
            if (details.PayBasis == EmployeePayBasis.ByTheHour)
            {
                if (details.WeeklyPayPeriodHours != decimal.Zero)
                {
                    switch (details.PayFrequency)
                    {
                        case FrequencyOfPay.Weekly:
                            weeklyAmount = details.WeeklyPayPeriodHours;
                            break;

                        case FrequencyOfPay.Fortnightly:
                            // Example: 76 hours fortnightly gives 38.00 per week.
                            weeklyAmount = details.WeeklyPayPeriodHours / 2;
                            break;

                        case FrequencyOfPay.TwiceAMonth:
                            // Twice a month means 24 periods a year spread over 52 weeks; 80 hours
                            // gives 80 × 24 / 52 = 36.923…, rounded to 36.92.
                            weeklyAmount = details.WeeklyPayPeriodHours * (24m / 52);
                            break;

                        case FrequencyOfPay.Monthly:
                            // Twelve periods over 52 weeks; 152 hours gives 35.0769…, rounded to
                            // 35.08.
                            weeklyAmount = details.WeeklyPayPeriodHours * (12m / 52);
                            break;

                        case FrequencyOfPay.Quarterly:
                            // Four periods over 52 weeks; 480 hours gives 36.923…, rounded to
                            // 36.92.
                            weeklyAmount = details.WeeklyPayPeriodHours * (4m / 52);
                            break;

                    }

                    // decimal.Round with no mode uses banker's rounding, so an exact midpoint goes
                    // to the even digit.
                    return decimal.Round(weeklyAmount, 2);
                }
            }

            return decimal.Round(weeklyAmount, 2);
        }

        /// <summary>
        /// Mutates and returns the same parameters object. Company properties override the
        /// frequency and multiple-employee filters, and the pay period start is derived afterwards
        /// from the end date.
        /// </summary>
        public IPayRunParameters InitializePayRunParameters(Tree<IBusinessOperation> context,
                                                            IPayRunParameters payRunParameters)
        {
            IDictionary<int, ICompanyPropertyProjection> projections =
                context.GetScopedValue<string, IDictionary<int, ICompanyPropertyProjection>>(
                    ScopeKeyCompanyProperties, false);

            // When the company has no frequency property, the frequency already in the filter is
            // kept and still used for the start date below.
            var companyDefaultPaymentFrequency = projections.Values.FirstOrDefault(p => p.Name == PropertyPaymentFrequency);

            if (companyDefaultPaymentFrequency != null)
            {
                payRunParameters.Filter.PaymentFrequency = (EmployeePaymentFrequency)companyDefaultPaymentFrequency.Value;
            }

            var companyMultipleEmployees =
                projections.Values.FirstOrDefault(p => p.Name == PropertyMultipleEmployees);

            if (companyMultipleEmployees != null)
            {
                payRunParameters.Filter.MultipleEmployees = ((int)companyMultipleEmployees.Value) == 0;
            }

            // This must follow the frequency assignment above, because the start date depends on
            // the final frequency.
            payRunParameters.PayPeriodStart = GetPayPeriodStartDate(payRunParameters.PayPeriodEnd, payRunParameters.Filter.PaymentFrequency);
            return payRunParameters;
        }

        /// <summary>
        /// Returns the first day of a pay period that ends on payPeriodEnd, with both days
        /// included. Any frequency not handled below throws ArgumentOutOfRangeException.
        /// </summary>
        private static DateTime GetPayPeriodStartDate(DateTime payPeriodEnd, EmployeePaymentFrequency paymentFrequency)
        {
            DateTime payPeriodStart;
            switch (paymentFrequency)
            {
                case EmployeePaymentFrequency.Weekly:
                case EmployeePaymentFrequency.Unscheduled:
                    // Seven inclusive days: an end on day 14 gives a start on day 8. Unscheduled
                    // runs use the weekly length.
                    payPeriodStart = payPeriodEnd.AddDays(-6);
                    break;
                case EmployeePaymentFrequency.Fortnightly:
                    // Fourteen inclusive days: an end on day 28 gives a start on day 15.
                    payPeriodStart = payPeriodEnd.AddDays(-13);
                    break;
                case EmployeePaymentFrequency.Monthly:
                    // Going back one calendar month and then forward one day gives an inclusive
                    // month; an end on day 20 gives a start on day 21 of the previous month.
                    payPeriodStart = payPeriodEnd.AddMonths(-1).AddDays(1);
                    break;
                case EmployeePaymentFrequency.TwiceAMonth:
                    // The half-month length follows the length of the end date's month: 28 days
                    // gives a 14-day period, 29 or 30 days gives 15, and 31 days gives 16.
                    // Example: an end on day 31 of a 31-day month gives a start on day 16.
                    int days = DateTime.DaysInMonth(payPeriodEnd.Year, payPeriodEnd.Month);
                    if (days == 28)
                    {
                        payPeriodStart = payPeriodEnd.AddDays(-13);
                    }
                    else if(days < 31)
                    {
                        payPeriodStart = payPeriodEnd.AddDays(-14);
                    }
                    else
                    {
                        payPeriodStart = payPeriodEnd.AddDays(-15);
                    }
                    break;
                case EmployeePaymentFrequency.Quarterly:
                    // Going back three calendar months and then forward one day gives an inclusive
                    // quarter; an end on day 20 gives a start on day 21 three months earlier.
                    payPeriodStart = payPeriodEnd.AddMonths(-3).AddDays(1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("paymentFrequency");
            }
            return payPeriodStart;
        }

        #endregion
    }
}
