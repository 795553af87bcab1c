/*
 * Fails a line whose tax code is exempt or out of scope, since such a code calculates no tax. A
 * compound code also fails if any child code the context resolves is exempt or out of scope. Lines
 * that are not ITaxableLine, lines without a TaxTransaction, and codes the context cannot find all
 * pass.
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
    /// <summary>
    /// TLine is constrained only to class, so the rule can be attached to any line type. Whether
    /// the line is taxable is decided at runtime.
    /// </summary>
    public class TaxableLineValidationTaxCodeTypeRule<TLine> : ObjectRule<TLine>
        where TLine : class
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.ARTaxCodeDoesNotCalculateTax;
            }
        }

        public override bool Evaluate(IScopedDictionary context, TLine line)
        {
            // The as cast yields null for a type that does not implement ITaxableLine. Such a line
            // skips every check and returns true.
            var taxableLine = line as ITaxableLine;
            if ((taxableLine != null) && (taxableLine.TaxTransaction != null))
            {
                var taxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(taxableLine.TaxTransaction.TaxCodeId);
                if (taxCode != null)
                {
                    // Every other code type passes, apart from CompoundTax, whose children are
                    // examined below.
                    if (taxCode.CodeType == TaxCodeType.ExemptTax || taxCode.CodeType == TaxCodeType.OutOfScopeTax)
                    {
                        return false;
                    }
                    else if (taxCode.CodeType == TaxCodeType.CompoundTax)
                    {
                        // Children are ids resolved one at a time through the context, and an id
                        // that resolves to null is skipped. The first exempt or out-of-scope child
                        // returns false. Only direct children are inspected, so a compound child's
                        // own children are not examined.
                        foreach (var childId in taxCode.Children)
                        {
                        var childTaxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(childId);
                        if (childTaxCode != null)
                        {
                                if (childTaxCode.CodeType == TaxCodeType.ExemptTax || childTaxCode.CodeType == TaxCodeType.OutOfScopeTax)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
