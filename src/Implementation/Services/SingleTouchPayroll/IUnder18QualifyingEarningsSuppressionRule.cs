/*
 * Decides whether to suppress qualifying earnings from a nullable date of birth, pay frequency,
 * payment date, hourly wage line presence and weekly hours.
 */
using System;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public interface IUnder18QualifyingEarningsSuppressionRule
    {
        bool ShouldSuppress(
            DateTime? dateOfBirth,
            FrequencyOfPay payFrequency,
            DateTime paymentDate,
            bool hasAssociatedHourlyWageLine,
            decimal weeklyHours);
    }
}
