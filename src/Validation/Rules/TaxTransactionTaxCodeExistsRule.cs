using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Passes when the transaction's tax code exists and, for a composite code, every child code
    /// also exists. A null transaction passes.
    /// </summary>
    public class TaxTransactionTaxCodeExistsRule : ObjectRule<ITaxTransaction>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TaxCodeTaxCodeMustExist; }
        }

        public override bool Evaluate(IScopedDictionary context, ITaxTransaction taxTransaction)
        {
            if (taxTransaction == null)
                return true;

            var taxCodeId = taxTransaction.TaxCodeId;

            var taxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(taxCodeId);

            // A missing top-level code fails at once, before its type is looked at.
            if (taxCode == null)
                return false;

            // If it is a flat tax code then we just check if the tax code exists
            if (taxCode.CodeType != TaxCodeType.Composite)
                return true;

            // The loop stops at the first missing child. A composite with no children passes
            // because the loop never runs.
            foreach (var childTaxCodeId in taxCode.Children)
            {
                var childTaxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(childTaxCodeId);

                if (childTaxCode == null)
                    return false;
            }

            return true;
        }
    }
}
