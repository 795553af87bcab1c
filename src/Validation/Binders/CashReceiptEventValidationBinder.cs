/*
 * Pairs CashReceiptEventValidationOperationContainer with ISAPICashReceiptEvent through
 * ObjectBinder and adds no members, so the base supplies everything.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    using Validation.Containers;

    internal class CashReceiptEventValidationBinder : ObjectBinder<CashReceiptEventValidationOperationContainer, ISAPICashReceiptEvent>
    {
    }
}
