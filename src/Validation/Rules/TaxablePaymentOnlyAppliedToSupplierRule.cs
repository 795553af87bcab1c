using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// For a cash payment with taxable payments reporting turned on, fails only when a card is set,
    /// found, and not of the Supplier type. A null event passes, and so does a reporting flag that
    /// is null or false.
    /// </summary>
    public class TaxablePaymentOnlyAppliedToSupplierRule : ObjectRule<ISAPICashPaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TaxablePaymentsAppliedToNonSupplier; }
        }

        public override bool Evaluate(IScopedDictionary context, ISAPICashPaymentEvent cashPaymentEvent)
        {
            if (cashPaymentEvent == null)
                return true;

            // Not enabled will always pass
            if (cashPaymentEvent.TaxablePaymentsReporting.HasValue == false)
                return true;

            if (cashPaymentEvent.TaxablePaymentsReporting.Value == false)
                return true;

            // A missing card passes here, because requiring a card is left to
            // TaxablePaymentMustHaveCardAssignedRule.
            if (cashPaymentEvent.CardId == null)
                return true;

            var card = context.GetCardById<ICardValidationProjection>(cashPaymentEvent.CardId);
            // A card id with no card found passes, whereas TaxablePaymentMustHaveCardAssignedRule
            // fails it.
            if (card == null)
                return true;

            if (card.Type != CardType.Supplier)
            {
                // Failed
                return false;
            }

            return true;
        }
    }
}
