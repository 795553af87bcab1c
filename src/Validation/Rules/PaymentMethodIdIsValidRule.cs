/*
 * Accepts a payment method id only if it equals the Id of some entry in the payment method list
 * held in the context scope.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class PaymentMethodIdIsValidRule : PropertyRule<int>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.PaymentMethodIdIsValid;

        public override bool Evaluate([NotNull] IScopedDictionary context, int paymentMethodId)
        {
            // The list comes from scoped state filled in elsewhere, so an empty list rejects every
            // id.
            var paymentMethods = context.GetScopedValue(ScopedValues.PaymentMethods);
            if (paymentMethods.Any(a => a.Id == paymentMethodId))
            {
                return true;
            }
            return false;
        }
    }
}
