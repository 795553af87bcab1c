/*
 * Limits a cash receipt to at most one line whose tax code involves luxury car tax. Evaluate
 * resolves each line's tax code from the scoped context. It counts the lines for which
 * LineContainsTaxCodeType finds that type on the code itself or on a direct child of a tax group.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class OnlyOneLCTEventLinesRule : ObjectRule<ISAPICashReceiptEvent>
	{
		#region Overrides

		public override ValidationCodes DefaultFailureCode
		{
			get { return ValidationCodes.InvalidNumberOfLineTaxCodeTypeLCT; }
		}

        #endregion

        #region Methods

        public override Boolean Evaluate(IScopedDictionary context, ISAPICashReceiptEvent cashReceipt)
        {
	        var LCTCount = 0;
	        foreach (var line in cashReceipt.Lines)
	        {
		        // Lines without a tax transaction have no tax code and are not counted.
		        if (line.TaxTransaction == null) continue;
				var lineTaxCodeId = line.TaxTransaction.TaxCodeId;
		        var lineTaxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(lineTaxCodeId);
		        if (LineContainsTaxCodeType(context, lineTaxCode, TaxCodeType.LuxuryCarTax))
			        LCTCount++;
	        }

	        // Zero or one LCT line passes. For example, one plain LuxuryCarTax line plus one group
	        // containing it gives a count of 2 and fails.
	        return LCTCount <= 1;
        }

        /// <summary>
        /// Looks only one level into tax groups, so a group nested inside a group is not expanded.
        /// A group counts once however many matching children it has. Codes or children that do not
        /// resolve count as no match.
        /// </summary>
        private static Boolean LineContainsTaxCodeType(IScopedDictionary context, ITaxCodeValidationProjection taxCode, TaxCodeType taxCodeType)
        {
            if (taxCode == null)
                return false;

            if (taxCode.CodeType == taxCodeType)
                return true;

            if (taxCode.CodeType == TaxCodeType.TaxGroup)
            {
                foreach (var childId in taxCode.Children)
                {
                    var childTaxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(childId);

                    if (childTaxCode != null && childTaxCode.CodeType == taxCodeType)
                        return true;
                }
            }

            return false;
        }

        #endregion
    }
}
