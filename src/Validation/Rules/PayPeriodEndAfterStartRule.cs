/*
 * Rejects pay run parameters whose pay period end date falls before the start date, comparing only
 * date parts. An end equal to the start passes, so a single-day period is allowed.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PayPeriodEndAfterStartRule : ObjectRule<IPayRunParameters>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_PayPeriodEndAfterStart; }
        }

        public override bool Evaluate(IScopedDictionary context, IPayRunParameters parameters)
        {
            var payPeriodEnd = parameters.PayPeriodEnd.Date;
            if (payPeriodEnd.CompareTo(parameters.PayPeriodStart.Date) < 0)
            {
                return false;
            }

            return true;
        }
    }
}
