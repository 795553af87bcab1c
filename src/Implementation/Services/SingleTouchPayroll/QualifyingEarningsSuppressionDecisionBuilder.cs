/*
 * Decides, for each employee in a pay run, whether current qualifying earnings are suppressed. For
 * weekly, hourly-paid employees who turn 18 during the payroll year, it also works out how much
 * year-to-date historical earnings stay eligible. Both public methods first take the payroll
 * categories associated with a calculation category whose contribution basis is 3. They narrow
 * that set to hourly wage categories and return empty results when no associated categories exist.
 * BuildSuppressQualifyingEarningsByEmployeeId calls BuildHistoricalQualifyingEarningsCriteria to
 * choose the employees that need history. It leaves the current-pay decision to the injected rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public class QualifyingEarningsSuppressionDecisionBuilder : IQualifyingEarningsSuppressionDecisionBuilder
    {
        private readonly IUnder18QualifyingEarningsSuppressionRule _suppressionRule;

        public QualifyingEarningsSuppressionDecisionBuilder(IUnder18QualifyingEarningsSuppressionRule suppressionRule)
        {
            _suppressionRule = suppressionRule;
        }

        public HistoricalQualifyingEarningsCriteria BuildHistoricalQualifyingEarningsCriteria(
            IList<IEmployeePayEvent> payEvents,
            IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetails,
            IDictionary<int, IPayrollCategoryProjection> payrollCategories,
            DateTime paymentDate)
        {
            var criteria = new HistoricalQualifyingEarningsCriteria();

            // Null inputs give an empty criteria object, with its dates and category ids left at
            // their defaults.
            if (payEvents == null || employeePayrollDetails == null || payrollCategories == null)
            {
                return criteria;
            }

            var associatedPayrollCategoryIds = GetAssociatedPayrollCategoryIds(payrollCategories);
            // Without associated categories, no employee gets a birthday entry and the date range
            // stays unset.
            if (!associatedPayrollCategoryIds.Any())
            {
                return criteria;
            }

            criteria.PayrollCategoryIds = associatedPayrollCategoryIds;
            // Both bounds come from the payroll year that contains paymentDate, so the range
            // covers the whole year, not just up to the payment.
            criteria.FromDate = DateUtility.PayrollYearStartDate(DateUtility.GetPayrollYear(paymentDate));
            criteria.ToDate = DateUtility.PayrollYearEndDate(DateUtility.GetPayrollYear(paymentDate));

            var associatedHourlyWageCategoryIds = GetAssociatedHourlyWageCategoryIds(associatedPayrollCategoryIds, payrollCategories);

            foreach (var payEvent in payEvents)
            {
                var employeePaymentEvent = payEvent.EmployeePaymentEvent;
                if (employeePaymentEvent == null)
                {
                    continue;
                }

                if (!employeePaymentEvent.CardId.HasValue)
                {
                    continue;
                }

                // Employees are matched on EmployeeId against the event's CardId by scanning the
                // values; the dictionary keys are not used. Events with no card or no matching
                // employee are skipped.
                var employee = employeePayrollDetails.Values.FirstOrDefault(e => e.EmployeeId == employeePaymentEvent.CardId.Value);
                if (employee == null)
                {
                    continue;
                }

                var associatedHourlyWageLines = GetAssociatedHourlyWageLines(employeePaymentEvent, associatedHourlyWageCategoryIds);
                var hasAssociatedHourlyWageLine = associatedHourlyWageLines.Any();
                // When the event has no associated hourly line, the employee's weekly pay period
                // hours stand in for the hour total.
                var associatedHourlyWageHours = associatedHourlyWageLines.Any()
                    ? associatedHourlyWageLines.Sum(line => line.Hours)
                    : employee.WeeklyPayPeriodHours;

                var eighteenthBirthday = employee.DateOfBirth?.AddYears(18);

                if (!NeedsHistoricalQualifyingEarnings(
                    employee.PayFrequency,
                    hasAssociatedHourlyWageLine,
                    associatedHourlyWageHours,
                    eighteenthBirthday,
                    criteria.FromDate))
                {
                    continue;
                }

                // Reaching this point means eighteenthBirthday has a value, because
                // NeedsHistoricalQualifyingEarnings requires it. A repeated employee just writes
                // the same value again.
                criteria.EighteenthBirthdayByEmployeeId[employee.EmployeeId] = eighteenthBirthday.Value;
            }

            return criteria;
        }

        public IDictionary<int, QualifyingEarningsSuppression> BuildSuppressQualifyingEarningsByEmployeeId(
            IList<IEmployeePayEvent> payEvents,
            IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetails,
            IDictionary<int, IPayrollCategoryProjection> payrollCategories,
            DateTime paymentDate,
            IEnumerable<IHistoricalQualifyingEarningsProjection> historicalQualifyingEarnings)
        {
            var decisions = new Dictionary<int, QualifyingEarningsSuppression>();

            if (payEvents == null || employeePayrollDetails == null || payrollCategories == null)
            {
                return decisions;
            }

            var associatedPayrollCategoryIds = GetAssociatedPayrollCategoryIds(payrollCategories);
            if (!associatedPayrollCategoryIds.Any())
            {
                return decisions;
            }

            var associatedHourlyWageCategoryIds = GetAssociatedHourlyWageCategoryIds(associatedPayrollCategoryIds, payrollCategories);

            // The criteria come from the same events, with the same matching and skip conditions
            // as the loop below. So every employee id in them also gets a decision there, which
            // the indexer in the historical step depends on.
            var historicalCriteria = BuildHistoricalQualifyingEarningsCriteria(payEvents, employeePayrollDetails, payrollCategories, paymentDate);

            foreach (var payEvent in payEvents)
            {
                var employeePaymentEvent = payEvent.EmployeePaymentEvent;
                if (employeePaymentEvent == null)
                {
                    continue;
                }

                if (!employeePaymentEvent.CardId.HasValue)
                {
                    continue;
                }

                var employee = employeePayrollDetails.Values.FirstOrDefault(e => e.EmployeeId == employeePaymentEvent.CardId.Value);
                if (employee == null)
                {
                    continue;
                }

                var associatedHourlyWageLines = GetAssociatedHourlyWageLines(employeePaymentEvent, associatedHourlyWageCategoryIds);
                var hasAssociatedHourlyWageLine = associatedHourlyWageLines.Any();
                var associatedHourlyWageHours = associatedHourlyWageLines.Any()
                    ? associatedHourlyWageLines.Sum(line => line.Hours)
                    : employee.WeeklyPayPeriodHours;

                var shouldSuppress = _suppressionRule.ShouldSuppress(
                    employee.DateOfBirth,
                    employee.PayFrequency,
                    paymentDate,
                    hasAssociatedHourlyWageLine,
                    associatedHourlyWageHours);

                // If an employee appears in more than one pay event, the last event's decision
                // replaces the earlier ones.
                decisions[employee.EmployeeId] = new QualifyingEarningsSuppression
                {
                    SuppressCurrentPay = shouldSuppress
                };
            }

            // Historical amounts are computed only when lines were supplied and at least one
            // employee needs them; otherwise EligibleYtdAmount keeps its default.
            if (historicalQualifyingEarnings != null && historicalCriteria.EighteenthBirthdayByEmployeeId.Any())
            {
                var historicalQualifyingEarningsLines = historicalQualifyingEarnings.ToList();

                foreach (var employee in historicalCriteria.EighteenthBirthdayByEmployeeId)
                {
                    var employeeId = employee.Key;
                    var eighteenthBirthday = employee.Value;

                    // Lines are grouped by payment event, so suppression is judged on each event's
                    // total hours, and only the amounts of kept events are summed. For example, an
                    // event before the birthday with lines of 20 and 15 hours totals 35 and
                    // counts. A single 12-hour event is dropped.
                    decisions[employeeId].EligibleYtdAmount = historicalQualifyingEarningsLines
                        .Where(line => line.EmployeeId == employeeId)
                        .GroupBy(line => line.EmployeePaymentEventId)
                        .Where(payEvent => !ShouldSuppressHistoricalPayEvent(payEvent, eighteenthBirthday))
                        .SelectMany(payEvent => payEvent)
                        .Sum(line => line.Amount);
                }
            }

            return decisions;
        }

        private static bool ShouldSuppressHistoricalPayEvent(
            IGrouping<int, IHistoricalQualifyingEarningsProjection> payEventLines,
            DateTime eighteenthBirthday)
        {
            // The first line's payment date stands for the whole event. Events paid on or after
            // the 18th birthday always count.
            if (payEventLines.First().PaymentDate >= eighteenthBirthday)
            {
                return false;
            }

            // Events where no line records any hours are kept.
            if (!payEventLines.Any(line => line.Hours != decimal.Zero))
            {
                return false;
            }

            // The absolute value compares negative totals by size. A total of -24 becomes 24,
            // which is at most 30, so that event is suppressed. Lines of 18 and 14 hours total 32,
            // so that event is kept.
            return Math.Abs(payEventLines.Sum(line => line.Hours)) <= 30m;
        }

        private static HashSet<int> GetAssociatedPayrollCategoryIds(IDictionary<int, IPayrollCategoryProjection> payrollCategories)
        {
            // Only the first matching calculation category found is used. The contribution basis
            // is compared against 3 as it stands, with null treated as zero.
            var calculationCategory = payrollCategories.Values.FirstOrDefault(c =>
                c.Type == PayrollCategoryType.Calculation &&
                c.ContributionBasis.GetValueOrDefault() == 3);

            // A missing category or a null associated list gives an empty set, which both public
            // methods treat as nothing to do.
            return new HashSet<int>(calculationCategory?.AssociatedCalculationPayrollCategoryIds ?? new int[0]);
        }

        private static HashSet<int> GetAssociatedHourlyWageCategoryIds(
            IEnumerable<int> associatedPayrollCategoryIds,
            IDictionary<int, IPayrollCategoryProjection> payrollCategories)
        {
            // The ContainsKey check skips associated ids that are absent from the dictionary, so
            // the indexer is never reached for them.
            return new HashSet<int>(associatedPayrollCategoryIds.Where(id =>
                payrollCategories.ContainsKey(id) &&
                payrollCategories[id].WageType.GetValueOrDefault() == WagePayrollCategoryType.Hourly));
        }

        private static IList<AssociatedHourlyWageLine> GetAssociatedHourlyWageLines(
            IEmployeePaymentEvent employeePaymentEvent,
            ISet<int> associatedHourlyWageCategoryIds)
        {
            // Null Lines are treated as no lines. Unrecognised line types map to category 0 with
            // zero hours, so they are kept only if 0 is in the hourly set.
            return (employeePaymentEvent.Lines ?? new List<IEmployeePaymentEventLineBase>())
                .Select(line => new AssociatedHourlyWageLine
                {
                    PayrollCategoryId = GetPayrollCategoryId(line),
                    Hours = GetHours(line)
                })
                .Where(line => associatedHourlyWageCategoryIds.Contains(line.PayrollCategoryId))
                .ToList();
        }

        private static bool NeedsHistoricalQualifyingEarnings(
            FrequencyOfPay payFrequency,
            bool hasAssociatedHourlyWageLine,
            decimal associatedHourlyWageHours,
            DateTime? eighteenthBirthday,
            DateTime payrollYearStartDate)
        {
            // A weekly employee with an associated hourly line whose 18th birthday falls on or
            // after the payroll year start qualifies. An employee who turned 18 before the year
            // started, or who has no date of birth, does not.
            return payFrequency == FrequencyOfPay.Weekly &&
                   hasAssociatedHourlyWageLine &&
                   eighteenthBirthday.HasValue &&
                   eighteenthBirthday.Value >= payrollYearStartDate;
        }

        private static int GetPayrollCategoryId(IEmployeePaymentEventLineBase line)
        {
            // Financial lines are checked first, so a line that implements both interfaces reports
            // its PayrollCategoryId.
            var financialLine = line as IEmployeePaymentEventLine;
            if (financialLine != null)
            {
                return financialLine.PayrollCategoryId;
            }

            var hourlyLine = line as IEmployeePaymentEventHourlyWagesLine;
            if (hourlyLine != null)
            {
                return hourlyLine.HourlyWagesPayrollCategoryId;
            }

            return 0;
        }

        private static decimal GetHours(IEmployeePaymentEventLineBase line)
        {
            // Hours come only from lines implementing the financial-and-hourly interface; any
            // other line counts as zero hours.
            var hourlyLine = line as IEmployeePaymentEventFinancialAndHourlyLine;
            if (hourlyLine != null)
            {
                return hourlyLine.Hours;
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Pairs a line's category with its hours so lines can be filtered by category and then
        /// totalled.
        /// </summary>
        private class AssociatedHourlyWageLine
        {
            public int PayrollCategoryId { get; set; }

            public decimal Hours { get; set; }
        }
    }
}
