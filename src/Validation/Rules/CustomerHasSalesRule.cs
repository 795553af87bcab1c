using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    using BrightSword.SwissKnife;
    using VALNEVIK.Huxley.Utilities.API;
    using VALNEVIK.JalviBex.QueryRepository.Utilities;
    using System.Collections.Generic;
    using System;


    /// <summary>
    /// CustomerIsListed
    ///
    /// Condition:
    /// Should exist a sales for the customer which is currently been applied.
    /// </summary>
    /// <seealso cref="VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules.DatabaseRule{VALNEVIK.Huxley.Services.API.Events.ISAPICashPaymentEvent}" />
    public class CustomerHasSalesRule : DatabaseRule<ISAPICashPaymentEvent>
    {
        /// <summary>
        /// Failing raises a warning only, so the payment is not blocked.
        /// </summary>
        public override ValidationCodes DefaultFailureCode => ValidationCodes.CustomerHasSalesMessageToBalanceDueModified;

        public override Severity Severity => Severity.Warning;

        /// <summary>
        /// The card id falls back to 0 when null; Evaluate returns before reading the key in that
        /// case, so the lookup result for 0 is never used.
        /// </summary>
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(ISAPICashPaymentEvent instance)
        {
            // This should not be null as we initialize them at the initialization container.
            yield return new DoesCardReferenceAnySalesInitializationOperation(instance.CardId.GetValueOrDefault(), () => SetKey(instance.CardId));
        }

        /// <summary>
        /// Evaluates the specified async event.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="cashPaymentEvent">The cash payment event.</param>
        /// <returns></returns>
        public override bool Evaluate(IScopedDictionary context, ISAPICashPaymentEvent cashPaymentEvent)
        {
            // If it is null nothing to validate.
            if (cashPaymentEvent == null)
                return true;

            // Check the null condition.
            if (cashPaymentEvent.CardId == null)
                return true;

            // Retrieve the referenced card from context.
            var card = context.GetCardById<ICardValidationProjection>(cashPaymentEvent.CardId);

            // If it is null nothing to validate.
            if (card == null)
                return true;

            // Check the category. 
            // If it is not a CUSTOMER then nothing to validate.
            if (card.Type != CardType.Customer)
                return true;

            // Get it from the context.
            return !context.GetScopedValue(Key, true);
        }
    }
}
