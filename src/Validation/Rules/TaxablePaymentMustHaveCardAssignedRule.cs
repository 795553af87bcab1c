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
    /// For a cash payment with taxable payments reporting turned on, requires a card that can be
    /// found and is of the Supplier type. A null event passes, and so does a reporting flag that is
    /// null or false.
    /// </summary>
    public class TaxablePaymentMustHaveCardAssignedRule : ObjectRule<ISAPICashPaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.TaxablePaymentsMustHaveCardSet; }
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

            // A set card id with no card found fails, as does a card of any other type.
            if (cashPaymentEvent.CardId.HasValue)
            {
                var card = context.GetCardById<ICardValidationProjection>(cashPaymentEvent.CardId);
                if (card == null)
                    return false;

                return card.Type == CardType.Supplier;
            }

            // Reached when reporting is on but no card id is set. Unlike
            // TaxablePaymentOnlyAppliedToSupplierRule, that case fails here.
            return false;
        }
    }
}
