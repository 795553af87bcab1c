/*
 * Pairs CashPaymentEventValidationOperationContainer with ISAPICashPaymentEvent through
 * ObjectBinder and adds no members, so the base supplies everything.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    using Validation.Containers;

    internal class CashPaymentEventValidationBinder : ObjectBinder<CashPaymentEventValidationOperationContainer, ISAPICashPaymentEvent>
    {
    }
}
