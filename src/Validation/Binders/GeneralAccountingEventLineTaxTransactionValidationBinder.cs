/*
 * Pairs GeneralAccountingEventTaxTransactionValidationOperationContainer with ITaxTransaction
 * through ObjectBinder; TaxTransactionValidationBinder binds the same entity type to a different
 * container.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class GeneralAccountingEventLineTaxTransactionValidationBinder : ObjectBinder<GeneralAccountingEventTaxTransactionValidationOperationContainer, ITaxTransaction>
    {
    }
}
