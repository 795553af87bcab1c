/*
 * Supplies the validation operations for ITaxTransaction. Each operation pairs a rule object with
 * the property it reports against, through the expression-based MakeObjectRule overload inherited
 * from ValidationOperationContainer.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Utility;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    internal class TaxTransactionValidationOperationContainer : ValidationOperationContainer<ITaxTransaction>
    {
        /// <summary>
        /// Every read of this property allocates a new array and new rule objects. The operations
        /// appear in the order they are listed.
        /// </summary>
        public override IEnumerable<IValidationOperation<ITaxTransaction>> ValidationOperations
        {
            get
            {
                // No validation code or severity is passed, so both stay null. The collected and
                // not-collected rule types are each registered twice: once against IsCollected and
                // once against TaxCodeId.
                return new IValidationOperation<ITaxTransaction>[]
                {
                    MakeObjectRule(new PostableComponentHasRequiredAccountRule(), _ => _.Component),

                    MakeObjectRule(new ComponentHasNonPostableAccountRule(), _ => _.Component),

                    MakeObjectRule(new TaxTransactionTaxCodeIsCollectedRule(), _ => _.IsCollected),

                    MakeObjectRule(new TaxTransactionTaxCodeIsNotCollectedWithNoPayedBehaviourRule(), _ => _.IsCollected),

                    MakeObjectRule(new TaxTransactionTaxCodeExistsRule(), _ => _.TaxCodeId),

                    MakeObjectRule(new TaxTransactionTaxCodeIsCollectedRule(), _ => _.TaxCodeId),

                    MakeObjectRule(new TaxTransactionTaxCodeIsNotCollectedWithNoPayedBehaviourRule(), _ => _.TaxCodeId)
                };
            }
        }
    }
}
