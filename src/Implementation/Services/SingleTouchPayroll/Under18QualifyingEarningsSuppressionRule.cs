/*
 * Decides whether a weekly-paid employee under 18 working limited hours has qualifying earnings
 * suppressed.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    using System;

    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Utilities;

    public class Under18QualifyingEarningsSuppressionRule : IUnder18QualifyingEarningsSuppressionRule
    {
        /// <summary>
        /// All four conditions must hold: weekly pay, age below 18 on the payment date, an hourly
        /// wage line, and weekly hours of at most 30 either way. For example, a 17-year-old with 30
        /// hours qualifies and one with 30.5 doesn't. A missing date of birth never qualifies.
        /// </summary>
        public bool ShouldSuppress(DateTime? dateOfBirth, FrequencyOfPay payFrequency, DateTime paymentDate, bool hasAssociatedHourlyWageLine, decimal weeklyHours)
        {
            return payFrequency == FrequencyOfPay.Weekly
                && IsEmployeeUnderEighteen(dateOfBirth, paymentDate)
                && hasAssociatedHourlyWageLine
                && Math.Abs(weeklyHours) <= 30m;
        }

        private static bool IsEmployeeUnderEighteen(DateTime? dateOfBirth, DateTime paymentDate)
        {
            return dateOfBirth.HasValue && DateUtility.GetAge(dateOfBirth.Value, paymentDate) < 18;
        }
    }
}
