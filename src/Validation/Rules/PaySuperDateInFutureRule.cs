/*
 * Keeps the date check inherited from its base and changes only the failure code.
 */
using VALNEVIK.Huxley.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaySuperDateInFutureRule : DateInFutureRule
    {
        public override ValidationCodes DefaultFailureCode { get { return ValidationCodes.PaySuperDateInFutureError; } }
    }
}
