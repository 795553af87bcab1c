// Stand-in for the platform's general utilities (VALNEVIK.Huxley.Utilities).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace VALNEVIK.Huxley.Utilities
{
    public static class StringExtensions
    {
        /// <summary>The first <paramref name="length"/> characters, or the whole string when shorter.</summary>
        public static string Left(this string value, int length) =>
            value == null || value.Length <= length ? value : value.Substring(0, length);
    }

    /// <summary>
    /// Dates, and the Australian financial (and payroll) year, 1 July to 30 June. A payroll year is
    /// named after the calendar year it ends in: payroll year 2025 runs from 1 July 2024 to 30 June 2025.
    /// </summary>
    public static class DateUtility
    {
        /// <summary>The time on the machine the services run on.</summary>
        public static DateTime NowForServices() => DateTime.Now;

        /// <summary>The same date and time, marked as <paramref name="kind"/> (the clock value is not converted).</summary>
        public static DateTime ToKind(DateTime date, DateTimeKind kind) => DateTime.SpecifyKind(date, kind);

        /// <summary>The payroll year a date falls in: the calendar year its 30 June falls in.</summary>
        public static int GetPayrollYear(DateTime date) => date.Month > 6 ? date.Year + 1 : date.Year;

        /// <summary>The first day, on or before <paramref name="date"/>, of a week that starts on <paramref name="weekStarts"/>.</summary>
        public static DateTime GetStartOfWeek(DateTime date, DayOfWeek weekStarts) =>
            date.Date.AddDays(-(((int)date.DayOfWeek - (int)weekStarts + 7) % 7));

        /// <summary>The current time of the client (the user's machine).</summary>
        public static Func<DateTime> NowForClient { get; set; } = () => DateTime.Now;

        /// <summary>The first day of payroll year <paramref name="currentYear"/>, in the calendar year before it.</summary>
        public static DateTime PayrollPreviousYearStartDate(int currentYear) => PayrollYearStartDate(currentYear);

        /// <summary>The first day of payroll year <paramref name="year"/>: 1 July of the calendar year before.</summary>
        public static DateTime PayrollYearStartDate(int year) => new DateTime(year - 1, 7, 1);

        /// <summary>The last day of payroll year <paramref name="currentYear"/>.</summary>
        public static DateTime PayrollYearEndDate(int currentYear) => new DateTime(currentYear, 6, 30);

        /// <summary>The last day of the financial year the client's today falls in.</summary>
        public static DateTime GetCurrentClientEndOfFinancialYearDayAU() => PayrollYearEndDate(GetPayrollYear(NowForClient()));

        /// <summary>Whether <paramref name="date"/> is before the client's today but in the same financial year.</summary>
        public static bool IsPastDateInCurrentFinancialYearAU(DateTime date, DateTime clientTime)
        {
            return date.Date < clientTime.Date && date.Date >= PayrollYearStartDate(GetPayrollYear(clientTime));
        }

        /// <summary>
        /// The first day of financial year <paramref name="year"/> whose last month is
        /// <paramref name="lastMonth"/>: (2026, 6) is 1 July 2025.
        /// </summary>
        public static DateTime GetStartOfFinancialYear(this int year, int lastMonth) =>
            lastMonth == 12 ? new DateTime(year, 1, 1) : new DateTime(year - 1, lastMonth + 1, 1);

        /// <summary>The date on the machine the services run on (a function, so a host can fix it).</summary>
        public static Func<DateTime> TodayForServices { get; set; } = () => DateTime.Today;

        /// <summary>Whether the date falls in the financial year that ends in the given month of the given year.</summary>
        public static bool IsInFinancialYear(this DateTime date, int financialYear, int lastFiscalMonth)
        {
            var start = financialYear.GetStartOfFinancialYear(lastFiscalMonth);
            return date >= start && date < start.AddYears(1);
        }

        /// <summary>Whole years from <paramref name="dateOfBirth"/> to <paramref name="asOf"/>.</summary>
        public static int GetAge(DateTime dateOfBirth, DateTime asOf)
        {
            var age = asOf.Year - dateOfBirth.Year;
            return asOf.Date < dateOfBirth.Date.AddYears(age) ? age - 1 : age;
        }

        public static bool IsLastDayInMonth(DateTime date) => date.Day == DateTime.DaysInMonth(date.Year, date.Month);

        public static DateTime GetLastDayOfThisMonth(DateTime date) => date.AddDays(DateTime.DaysInMonth(date.Year, date.Month) - date.Day);

        /// <summary>
        /// The financial year a date falls in (named by the calendar year it ends in) and the date's
        /// period (1-12) within it, for a year that ends with <paramref name="lastFiscalMonth"/>. The
        /// 13th-period flag and the current year do not change the result here.
        /// </summary>
        public static void GetFinancialYearAndPeriod(DateTime date, bool is13Period, int lastFiscalMonth, int currentFiscalYear, out int financialYear, out int period)
        {
            financialYear = date.Month > lastFiscalMonth ? date.Year + 1 : date.Year;
            period = (date.Month - lastFiscalMonth + 11) % 12 + 1;
        }
    }

    /// <summary>Australian payroll figures.</summary>
    public static class PayrollUtility
    {
        /// <summary>The pays in a year at a pay frequency (its number: weekly, fortnightly, twice a month, monthly, quarterly).</summary>
        public static int NumberOfPaysPerYear(int payFrequency)
        {
            switch (payFrequency)
            {
                case 0: return 52;
                case 1: return 26;
                case 2: return 24;
                case 3: return 12;
                case 4: return 4;
                default: throw new ArgumentOutOfRangeException(nameof(payFrequency));
            }
        }

        /// <summary>
        /// Whether super guarantee is limited by an annual maximum contributions base: from
        /// 1 July 2026 (Payday Super); before then the base was quarterly.
        /// </summary>
        public static bool IsAnnualSuperCapEffective(DateTime date) => date >= new DateTime(2026, 7, 1);

        /// <summary>
        /// The ATO's maximum contributions base for the financial year of <paramref name="date"/>:
        /// the concessional contributions cap × 100 ÷ the super guarantee rate (12%), rounded down
        /// to ten dollars ($32,500 gives $270,830 for 2026-27).
        /// </summary>
        public static decimal GetAtoAnnualSuperCapFromDate(DateTime date)
        {
            var concessionalContributionsCap = date >= new DateTime(2026, 7, 1) ? 32500m : 30000m;
            return Math.Floor(concessionalContributionsCap * 100m / 12m / 10m) * 10m;
        }
    }

    public static class RoundingUtility
    {
        /// <summary>Rounded to <paramref name="decimals"/> places, halves away from zero.</summary>
        public static decimal Round(this decimal value, int decimals) => Math.Round(value, decimals, MidpointRounding.AwayFromZero);

        /// <summary>Drops the digits after <paramref name="decimals"/> places.</summary>
        public static decimal Truncate(decimal value, int decimals)
        {
            var factor = (decimal)Math.Pow(10, decimals);
            return Math.Truncate(value * factor) / factor;
        }

        /// <summary>
        /// A line's amount changed so that the net pay (<paramref name="netPayRawAmount"/>) is
        /// rounded down to a multiple of <paramref name="roundNetPay"/> cents: a wage line pays the
        /// difference less, any other line (tax) takes it more.
        /// </summary>
        public static decimal RoundToCents(decimal amount, decimal netPayRawAmount, int roundNetPay, bool isWage)
        {
            var unit = roundNetPay / 100m;
            var difference = netPayRawAmount - Math.Floor(netPayRawAmount / unit) * unit;
            return isWage ? amount - difference : amount + difference;
        }
    }

    public static class DecimalExtensions
    {
        /// <summary>Rounded to <paramref name="decimals"/> places, halves away from zero; no value is zero.</summary>
        public static decimal Round(this decimal? value, int decimals) => RoundingUtility.Round(value.GetValueOrDefault(), decimals);
    }

    public static class CloneFactory
    {
        /// <summary>A shallow copy of <paramref name="source"/> (of the same class), as <typeparamref name="TResult"/>.</summary>
        public static TResult Copy<TSource, TTarget, TResult>(TSource source) where TTarget : TResult
        {
            if (source == null)
            {
                return default(TResult);
            }

            var memberwiseClone = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            return (TResult)memberwiseClone.Invoke(source, null);
        }
    }

    public static class EmailUtility
    {
        private static readonly Regex EmailAddress = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>
        /// Whether the text is one e-mail address (name@domain.tld). No address is not a bad one:
        /// null and empty pass, and whether one is required is left to the caller.
        /// </summary>
        public static bool IsValidEmailAddress(string email) =>
            string.IsNullOrEmpty(email) || EmailAddress.IsMatch(email);
    }

    public static class TypeExtensions
    {
        /// <summary>
        /// The interfaces a type names itself, in declaration order: not those it has only through
        /// its base class or through another of its interfaces.
        /// </summary>
        public static IEnumerable<Type> GetDirectInterfaces(this Type type)
        {
            var all = type.GetInterfaces();
            var inherited = new HashSet<Type>(all.SelectMany(a => a.GetInterfaces()));
            if (type.BaseType != null)
            {
                inherited.UnionWith(type.BaseType.GetInterfaces());
            }

            return all.Where(a => !inherited.Contains(a));
        }
    }

    public static class DictionaryExtensions
    {
        /// <summary>Adds every entry of <paramref name="values"/>; a key already present throws.</summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> values)
        {
            foreach (var value in values)
            {
                dictionary.Add(value.Key, value.Value);
            }
        }
    }

    /// <summary>
    /// The Australian Taxation Office's bank account for direct credits (Reserve Bank of Australia,
    /// BSB 093 003, account 316 385) and the payment reference numbers (EFT codes) it takes.
    /// </summary>
    public static class ATOUtility
    {
        /// <summary>Whether the BSB and account, spaces and hyphens aside, are the ATO's.</summary>
        public static bool IsValidATOTrustAccount(string bankNumber, string accountNumber) =>
            Digits(bankNumber) == "093003" && Digits(accountNumber) == "316385";

        /// <summary>An EFT code (payment reference number) is made of digits only.</summary>
        public static bool IsValidATOEFTCode(string eftCode) =>
            !string.IsNullOrWhiteSpace(eftCode) && eftCode.Trim().All(char.IsDigit);

        private static string Digits(string value) =>
            new string((value ?? string.Empty).Where(a => a != ' ' && a != '-').ToArray());
    }

    public static class EnumerableExtensions
    {
        /// <summary>Runs <paramref name="action"/> on each element in turn.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>The sequence as a list; no sequence throws.</summary>
        public static List<T> ToListWithCheck<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return source.ToList();
        }

        /// <summary>Adds each of <paramref name="items"/> to the list.</summary>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                list.Add(item);
            }
        }
    }
}
