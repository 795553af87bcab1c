/*
 * Pairs PaymentDetailsValidationOperationContainer with the IPaymentDetails value object through
 * ObjectBinder and declares no members, leaving behaviour to the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class PaymentDetailsValidationBinder : ObjectBinder<PaymentDetailsValidationOperationContainer, IPaymentDetails>
    {
    }
}
