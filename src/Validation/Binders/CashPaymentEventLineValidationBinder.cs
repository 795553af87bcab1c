/*
 * Pairs CashPaymentEventLineValidationOperationContainer with ISAPICashPaymentEventLineBase
 * through ObjectBinder and declares no members of its own.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    using Validation.Containers;

    internal class CashPaymentEventLineValidationBinder : ObjectBinder<CashPaymentEventLineValidationOperationContainer, ISAPICashPaymentEventLineBase>
    {
    }
}
