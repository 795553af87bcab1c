/*
 * Checks that the tax codes on a general accounting line suit its direction: collected tax cannot
 * use buying-only or special-item codes, and paid tax cannot use selling-only codes.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using System.Linq;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    internal class GeneralAccountingEventLineTaxCodeTypeRule : ObjectRule<IGeneralAccountingEventLine>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.InvalidTaxCodeForTransaction;

        public override bool Evaluate(IScopedDictionary context, IGeneralAccountingEventLine line)
        {
            if (line == null || line.TaxTransaction == null) return true;
            // The list may hold more than one code for the id; every code must pass, and an empty
            // list passes.
            var taxCodes = TaxCodeValidationUtilities.GetTaxCodeList(context, line.TaxTransaction.TaxCodeId);

            return taxCodes.All(a => IsTaxCodeValid(a, line.TaxTransaction.IsCollected));
        }

        private static bool IsTaxCodeValid(VALNEVIK.Huxley.API.Projections.ITaxCodeValidationProjection taxCode,
            bool isCollected)
        {
            // Collected lines reject BuyingOnly and SpecialItem codes, while other lines reject
            // only SellingOnly codes.
            switch (isCollected)
            {
                case true:
                    return (taxCode.CodeType != TaxCodeType.BuyingOnly && taxCode.CodeType != TaxCodeType.SpecialItem);

                default:
                    return (taxCode.CodeType != TaxCodeType.SellingOnly);
            }
        }
    }
}
