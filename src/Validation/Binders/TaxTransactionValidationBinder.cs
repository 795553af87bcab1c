/*
 * Pairs TaxTransactionValidationOperationContainer with ITaxTransaction through ObjectBinder and
 * declares no members, leaving behaviour to the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class TaxTransactionValidationBinder : ObjectBinder<TaxTransactionValidationOperationContainer, ITaxTransaction>
    {
    }
}
