using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Fails a collected tax transaction when any code it resolves to has CollectedBehaviour None.
    /// A null transaction passes.
    /// </summary>
    public class TaxTransactionTaxCodeIsCollectedRule : ObjectRule<ITaxTransaction>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TaxCodeTaxCodeIsCollectedInvalid; }
        }

        public override bool Evaluate(IScopedDictionary context, ITaxTransaction taxTransaction)
        {
            if (taxTransaction == null)
                return true;

            // For a composite code only the found children are tested. An unknown tax code gives
            // an empty list and passes, leaving existence to TaxTransactionTaxCodeExistsRule.
            foreach (var taxCode in TaxCodeValidationUtilities.GetTaxCodeList(context, taxTransaction.TaxCodeId))
            {
                if (taxTransaction.IsCollected && taxCode.CollectedBehaviour == TransactionType.None)
                    return false;
            }

            return true;
        }
    }
}
