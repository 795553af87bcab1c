/*
 * Base rule for cash payments drawn from the default electronic payment account. It rejects cards
 * that match a filter supplied by the subclass, and each subclass adds its own failure code.
 */
using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Outputs.Projections;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public abstract class CashPaymentEventCardValidForAccountRule : ObjectRule<ISAPICashPaymentEvent>
    {
        /// <summary>
        /// Predicate set once by the subclass constructor; a match means the card may not be
        /// debited.
        /// </summary>
        private readonly Func<ICardValidationProjection, bool> _cardFilter;

        protected CashPaymentEventCardValidForAccountRule(Func<ICardValidationProjection, bool> filter)
        {
            this._cardFilter = filter;
        }

        public override bool Evaluate(IScopedDictionary context, ISAPICashPaymentEvent cpe)
        {
            var electronicPayDefaultSetting = context.GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(
                DefaultAccountSettingType.ElectronicPayment);
            if (electronicPayDefaultSetting == null) return true;

            var accountId = cpe.AccountId;
            if (accountId == null) return true;
            // The card is checked only when the payment's account equals the electronic payment
            // default; any other account, or a missing setting, account, card id or card, passes.
            if (electronicPayDefaultSetting.AccountId != accountId) return true;

            var cardId = cpe.CardId;
            if (cardId == null) return true;

            var card = context.GetCardById<ICardValidationProjection>(cpe.CardId);
            if (card == null) return true;
            // Employee and Contractor cards pass before the filter runs, whatever the filter says.
            if (card.Type == CardType.Employee || card.Type == CardType.Contractor) return true;

            // The result is inverted, so a card matching the filter fails, e.g. a Customer card
            // under the customer subclass.
            return !_cardFilter(card);
        }
    }
}
