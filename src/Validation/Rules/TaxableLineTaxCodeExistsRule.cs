/*
 * Fails a taxable line whose tax code cannot be found through the context, or that is a tax group
 * with a direct child that cannot be found. Non-taxable lines and lines with no tax transaction
 * pass. A missing code fails here, whereas TaxableLinePurchaseTaxCodeTypeRule lets it pass.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class TaxableLineTaxCodeExistsRule<TLine> : ObjectRule<TLine>
        where TLine : class
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.TaxCodeMissing;
            }
        }
        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, TLine line)
        {
            var taxableLine = line as ITaxableLine;

            if (taxableLine == null)
            {
                return true;
            }

            if (taxableLine.TaxTransaction == null)
            {
                return true;
            }

            var taxCodeId = taxableLine.TaxTransaction.TaxCodeId;

            var taxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(taxCodeId);
            if (taxCode == null)
            {
                // A TaxCodeId that resolves to nothing fails.
                return false;
            }

            // Only groups have children to check, so every other code type passes once it is
            // found.
            if (taxCode.CodeType != TaxCodeType.TaxGroup)
            {
                return true;
            }

            // One missing child is enough to fail, and only direct children are looked up.
            // Example: a group with children 5 and 6, where 6 is missing, fails. A group with an
            // empty Children list passes.
            foreach (var childId in taxCode.Children)
            {
                var childTaxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(childId);
                if (childTaxCode == null)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
