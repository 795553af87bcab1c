using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Fails a tax transaction that is not collected when any code it resolves to has
    /// PayedBehaviour None. This mirrors TaxTransactionTaxCodeIsCollectedRule.
    /// </summary>
    public class TaxTransactionTaxCodeIsNotCollectedWithNoPayedBehaviourRule : ObjectRule<ITaxTransaction>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TaxCodeTaxCodeIsNotCollectedAndHasNoPaidBehaviour; }
        }

        public override bool Evaluate(IScopedDictionary context, ITaxTransaction taxTransaction)
        {
            if (taxTransaction == null)
                return true;

            // For a composite code only the found children are tested. An unknown code gives an
            // empty list and passes.
            foreach (var taxCode in TaxCodeValidationUtilities.GetTaxCodeList(context, taxTransaction.TaxCodeId))
            {
                if (taxTransaction.IsCollected == false && taxCode.PayedBehaviour == TransactionType.None)
                    return false;
            }

            return true;
        }
    }
}
