using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Provides tax code lookups shared by the tax transaction rules. All lookups go through the
    /// scoped dictionary.
    /// </summary>
    public static class TaxCodeValidationUtilities
    {
        /// <summary>
        /// Returns a lazy sequence, so no lookup happens until it is enumerated. A missing code
        /// yields nothing, and a non-composite code yields only itself. A composite code yields its
        /// children that can be found, but never the composite itself. For example, a composite
        /// with children 3 and 7, where 7 is missing, yields only code 3.
        /// </summary>
        public static IEnumerable<ITaxCodeValidationProjection> GetTaxCodeList(IScopedDictionary context, int taxCodeId)
        {
            var taxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(taxCodeId);

            if (taxCode == null)
                yield break;

            if (taxCode.CodeType != TaxCodeType.Composite)
            {
                yield return taxCode;
                yield break;
            }

            // Missing children are skipped here, whereas TaxTransactionTaxCodeExistsRule fails on
            // them. Rules that use this list therefore ignore missing children.
            foreach (var childTaxCodeId in taxCode.Children)
            {
                var childTaxCode = context.GetTaxCodeById<ITaxCodeValidationProjection>(childTaxCodeId);
                if (childTaxCode != null)
                    yield return childTaxCode;
            }
        }

        /// <summary>
        /// Filters every tax code held in the context by whether its calculation method is allowed
        /// for foreign transactions. The LINQ query is deferred, so it reads the codes when
        /// enumerated, not when called.
        /// </summary>
        public static IEnumerable<ITaxCodeProjection> GetFlatRateTaxCodes(IScopedDictionary context)
        {
            return from a in context.GetTaxCodes().Values
                   where VALNEVIK.Huxley.API.Services.Entities.TaxCodeCalculationMethod.AllowedForForeignTransaction(a.CalculationMethod)
                   select a;
        }
    } 
}
