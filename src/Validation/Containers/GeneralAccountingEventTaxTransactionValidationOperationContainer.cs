/*
 * Supplies a single check for an ITaxTransaction, which hands its TaxCodeId to
 * GeneralAccountingEventLineAcceptedTaxCodeTypeRule.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    internal class GeneralAccountingEventTaxTransactionValidationOperationContainer : ValidationOperationContainer<ITaxTransaction>
    {
        public override IEnumerable<IValidationOperation<ITaxTransaction>> ValidationOperations
        {
            get
            {
                // The implicitly typed array takes its element type from what MakeObjectRule
                // returns, and that type must convert to the declared enumerable.
                return new[]
                       {
                           MakeObjectRule(new GeneralAccountingEventLineAcceptedTaxCodeTypeRule(), e => e.TaxCodeId)
                       };
            }
        }
    }
}
