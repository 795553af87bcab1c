/*
 * Advances a due date by days, months or years, returning the date part of DateTime.MaxValue
 * instead of throwing when the result would fall outside the supported range. The month and year
 * methods use the schedule's start date to keep its day of month or count whole years.
 */
using VALNEVIK.Huxley.Utilities;
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation
{
    public class CalculateNextDueDateHelper
    {
        private static readonly DateTime MaxDueDateValue = DateTime.MaxValue.Date;

        public static DateTime ByDays(DateTime nextDue, int days)
        {
                return ExecuteDateAddMethod(() => nextDue.AddDays(days));
        }

        public static DateTime ByMonths(DateTime startDate, DateTime nextDue, int months)
        {
            var dueDate = ExecuteDateAddMethod(() => nextDue.AddMonths(months));

            // A start on a month's last day keeps results on last days; otherwise a clipped day is
            // restored, e.g. start day 30, next due day 28 gives day 30 in a 31-day month.
            if (dueDate != MaxDueDateValue && DateUtility.IsLastDayInMonth(startDate))
            {
                dueDate = DateUtility.GetLastDayOfThisMonth(dueDate);
            }
            else if (dueDate != MaxDueDateValue && dueDate.Day != startDate.Day &&
                    !DateUtility.IsLastDayInMonth(startDate) && DateTime.DaysInMonth(dueDate.Year, dueDate.Month) >= startDate.Day)
            {
                dueDate = new DateTime(dueDate.Year, dueDate.Month, startDate.Day);
            }

            return dueDate;
        }

        public static DateTime ByYears(DateTime startDate, DateTime nextDue, int years)
        {
            var dateDiff = nextDue - startDate;
            // Whole years elapsed are approximated by 365-day blocks, e.g. 730 days plus 1 gives 3
            // years added to startDate.
            int yr = dateDiff.Days / 365;
            yr += years;

            return ExecuteDateAddMethod(() => startDate.AddYears(yr));
        }

        private static DateTime ExecuteDateAddMethod(Func<DateTime> addMethod)
        {
            DateTime dueDate;
            try
            {
                dueDate = addMethod.Invoke();
            }
            catch (ArgumentOutOfRangeException)
            {
                dueDate = MaxDueDateValue;
            }

            return dueDate;
        }
    }
}
