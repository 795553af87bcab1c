/*
 * Requires a tax transaction's tax code to be of type RegistrationReportable.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    internal class GeneralAccountingEventLineAcceptedTaxCodeTypeRule : ObjectRule<ITaxTransaction>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.TaxCodeMustBeRegistrationReportable;

        public override bool Evaluate(IScopedDictionary context, ITaxTransaction taxTransaction)
        {
            if (taxTransaction == null) return true;

            var taxCode = context.GetTaxCodeById<VALNEVIK.Huxley.API.Projections.ITaxCodeValidationProjection>(taxTransaction.TaxCodeId);

            // Unlike most rules here, a tax code id that finds no tax code fails rather than
            // passes; a null transaction still passes.
            if (taxCode == null) return false;

            return taxCode.CodeType == TaxCodeType.RegistrationReportable;
        }
    }
}
