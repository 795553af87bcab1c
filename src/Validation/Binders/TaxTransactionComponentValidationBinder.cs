/*
 * Pairs TaxTransactionComponentValidationOperationContainer with ITaxTransactionComponent through
 * ObjectBinder and declares no members, so every behaviour comes from the base class.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class TaxTransactionComponentValidationBinder : ObjectBinder<TaxTransactionComponentValidationOperationContainer, ITaxTransactionComponent>
    {
    }
}
