/*
 * Fails a taxable line whose tax code is of type TaxKind, or is a TaxGroup with a direct child of
 * type TaxKind. Non-taxable lines, lines without a tax transaction, and codes the context cannot
 * resolve pass. Children that cannot be resolved are skipped. The group check goes one level deep,
 * so a group nested inside a group is not searched.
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

    /// <summary>
    /// Checks whether the tax code on the line is excess claimable if it contains any purchase lines 
    /// </summary>
    public class TaxableLinePurchaseTaxCodeTypeRule<TLine> : ObjectRule<TLine>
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
                return ValidationCodes.TaxCodeCannotBeMixed;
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
                // A line with no tax transaction has no tax code to judge.
                return true;
            }

            var taxCodeId = taxableLine.TaxTransaction.TaxCodeId;

            var taxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(taxCodeId);
            if (taxCode == null)
            {
                // An unknown tax code passes here, and TaxableLineTaxCodeExistsRule is the rule
                // that fails in that case.
                return true;
            }

            // A TaxKind code fails directly, without looking at children.
            if (taxCode.CodeType == TaxCodeType.TaxKind)
            {
                return false;
            }
            else if (taxCode.CodeType == TaxCodeType.TaxGroup)
            {
                // Stops at the first TaxKind child. Other child types, including nested groups,
                // are not expanded. Example: a group with children 3 and 4, where 3 is missing and
                // 4 is TaxKind, skips 3 and fails on 4.
                foreach (var childId in taxCode.Children)
                {
                    var childTaxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(childId);
                    if (childTaxCode != null)
                    {
                        if (childTaxCode.CodeType == TaxCodeType.TaxKind)
                        {
                            return false;
                        }
                    }
                }
            }

            // Reached for codes of any other type and for groups with no resolvable TaxKind child,
            // including groups with no children.
            return true;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
