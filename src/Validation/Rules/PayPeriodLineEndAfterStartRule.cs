/*
 * Rejects a payment event whose pay period ends before it starts, comparing date parts only. If
 * either bound is missing, there is nothing to compare and the rule passes. Equal start and end
 * dates pass as a one-day period.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    internal class PayPeriodLineEndAfterStartRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent line)
        {
            if (line.PayPeriodStart == null || line.PayPeriodEnd == null)
            {
                return true;
            }

            var payPeriodEnd = line.PayPeriodEnd.Value.Date;
            if (payPeriodEnd.CompareTo(line.PayPeriodStart.Value.Date) < 0)
            {
                return false;
            }
            return true;
        }

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_EmployeePaymentEventPayPeriodEndAfterStart; }
        }
    }
}
