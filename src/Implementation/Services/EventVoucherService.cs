/*
 * Base service for voucher events that prepares a voucher on insert, posts its journal and keeps
 * the card's register, balance and payment-day figures in step. On insert it assigns the event
 * identifier, fills in missing default and item posting accounts and inventory locations, and
 * derives tax-inclusive unit amounts. It then runs the inherited insert, and afterwards writes the
 * contact log and card updates. Subclasses supply the credit direction, journal type, default
 * account setting, identifier sequence, item posting account and contact log. All lookups come
 * from the shared operation context tree.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BrightSword.SwissKnife;

    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Enums;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.API.Projections;
    using VALNEVIK.Huxley.API.Queries;
    using VALNEVIK.Huxley.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.API;
    using VALNEVIK.Huxley.BusinessLayer.Implementation;
    using VALNEVIK.Huxley.BusinessLayer.Implementation.Services;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;

    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.Utilities.API;
    using VALNEVIK.Huxley.Utilities.Core;

    using VALNEVIK.JalviBex.API.Entities;
    using VALNEVIK.JalviBex.BusinessLayer.API.Implementation;
    using VALNEVIK.JalviBex.QueryRepository.Utilities;
    using VALNEVIK.JalviBex.PayrollEngine.Utility;
    using VALNEVIK.Huxley.Services.API;

    /// <summary>
    /// The concrete event type must also be TEvent, so one voucher object serves both the inherited
    /// insert path and these helpers; the four line types are told apart by filtering Lines with
    /// OfType.
    /// </summary>
    public abstract class EventVoucherService<TSAPIEvent, TEvent, TEventLineBase, TEventFinancialLine, TEventItemLine, TEventFreightLine, TEventMiscellaneousLine> :
        InventoryBaseTransferEventManagementService<TSAPIEvent, TEventLineBase>
        where TSAPIEvent : class, ISAPIEventVoucher, TEvent, ICloneable<TSAPIEvent>
        where TEvent : class, IEventVoucher<TEventLineBase>, IBaseTransferEvent
        where TEventLineBase : class, IBusinessEventLine
        where TEventFinancialLine : class, IEventVoucherFinancialLine
        where TEventItemLine : class, IEventVoucherItemLine
        where TEventFreightLine : class, IEventVoucherFreightLine
        where TEventMiscellaneousLine : class, IEventVoucherMiscellaneousLine
    {
        /// <summary>
        /// Each concrete service passes in its lifecycle visitor, which is registered against this
        /// service instance on construction.
        /// </summary>
        protected EventVoucherService(IEventLifeCycle<TEvent> visitor)
        {
            LifeCycleVisitorList.RegisterVisitorToService(visitor, this);
        }

        /// <summary>
        /// Handed to journal creation as the posting direction for the voucher's finance lines.
        /// </summary>
        protected abstract bool IsCreditOperation { get; }

        protected abstract SourceJournalType JournalType { get; }

        protected abstract DefaultAccountSettingType DefaultAccountSettingType { get; }

        protected abstract IdentifierSequenceEventType GetIdentifierSequenceEventType(TEvent eventVoucher);
        /// <summary>
        /// AllocateEventId calls this overload, passing the company's SeparateSalesIdentifiers
        /// preference.
        /// </summary>
        protected abstract IdentifierSequenceEventType GetIdentifierSequenceEventType(TEvent eventVoucher, bool SeparateSalesIdentifiers);
        /// <summary>
        /// A null result means the item has no account for this kind of voucher, which makes
        /// OnInsertEvent reject the line.
        /// </summary>
        protected abstract int? PostingAccountId(IItemProjection item);

        protected abstract void AddContactLog(TSAPIEvent eventVoucher, Tree<IBusinessOperation> context);

        /// <summary>
        /// Identifier, accounts, locations and inclusive unit amounts are all set before the
        /// inherited insert runs; the contact log and card updates follow it.
        /// </summary>
        protected override void OnInsertEvent(Tree<IBusinessOperation> context, TSAPIEvent eventVoucher)
        {
            AllocateEventId(context, eventVoucher);

            if (!eventVoucher.AccountId.HasValue)
            {
                var defaultAccountSettings = context.GetDefaultAccountSettings();
                // The fallback account comes from the default account settings, keyed by this
                // subclass's DefaultAccountSettingType.
                eventVoucher.AccountId = defaultAccountSettings[this.DefaultAccountSettingType].AccountId;
            }

            var inventoryItems = context.GetInventoryItems();

            foreach (var itemLine in eventVoucher.Lines.OfType<TEventItemLine>())
            {
                // An explicit line account is kept; only when it is missing is the item looked up,
                // so a line with neither account nor item fails in GetLineItemFromContext.
                itemLine.AccountId = itemLine.AccountId ??
                                     PostingAccountId(GetLineItemFromContext(context, itemLine));

                if (!itemLine.AccountId.HasValue)
                {
                    throw new ArgumentException(
                        string.Format(
                            "The Item with Item ID {0} is not marked for buying or selling!",
                            itemLine.ItemId));
                }

                // Locations are set only for items found among the inventory items; the default
                // location's Id is used, or 0 when there is no default location.
                if (itemLine.ItemId.HasValue && inventoryItems.ContainsKey(itemLine.ItemId.Value))
                {
                    itemLine.LocationId = itemLine.LocationId ?? (new LocationService()).GetDefaultLocation(context).Maybe(a => a.Id, 0);
                }
            }

            // Runs before the inherited insert so every item line already carries an inclusive
            // unit amount.
            SetNullInclusiveUnitAmounts(eventVoucher);

            base.OnInsertEvent(context, eventVoucher);

            AddContactLog(eventVoucher, context);

            if (eventVoucher.CardId.HasValue)
            {
                var cardRegisterService = new CardRegisterService();
                // InclusiveAmount and Amount must have values here; the register receives the
                // amount with freight removed.
                cardRegisterService.AddToRegister(
                    context,
                    eventVoucher.CardId.Value,
                    eventVoucher.DateOccurred,
                    eventVoucher.InclusiveAmount.Value,
                    eventVoucher.Amount.Value - eventVoucher.FreightAmount);

                var cardBalanceService = new CardBalanceAndHistoryService();
                cardBalanceService.UpdateCardBalance(
                    context,
                    eventVoucher.CardId.Value,
                    eventVoucher.ForeignCurrencyId,
                    eventVoucher.InclusiveAmountForeign,
                    eventVoucher.DateOccurred,
                    eventVoucher.InclusiveAmount.Value,
                    eventVoucher.Amount.Value - eventVoucher.FreightAmount);
            }

            // Average days to pay are updated here only for overpaid vouchers with a card, using
            // the settlement date as the close date.
            if (eventVoucher.IsOverpaid && eventVoucher.CardId.HasValue)
            {
                this.UpdateAverageDaysToPay(context, eventVoucher, ClosedVoucherUpdateType.Register, default(DateTime?));
            }
        }

        /// <summary>
        /// Resolves an item line's item from the context's item lookup, rejecting lines that have
        /// no ItemId.
        /// </summary>
        private static IItemProjection GetLineItemFromContext(Tree<IBusinessOperation> context, TEventItemLine line)
        {
            if (!line.ItemId.HasValue)
            {
                throw new ArgumentException("Item line without item is provided for insert!");
            }

            return context.GetItems()[line.ItemId.Value];
        }

        /// <summary>
        /// A voucher without an EventId takes the next formatted value from its sequence; a voucher
        /// that already has one stores that value into the sequence instead.
        /// </summary>
        protected void AllocateEventId(Tree<IBusinessOperation> context, TEvent eventVoucher)
        {
            var companyPreferences = context.GetCompanyPreferences();

            var identifierType = GetIdentifierSequenceEventType(eventVoucher, companyPreferences.SeparateSalesIdentifiers);

            var identifierService = new IdentifierSequenceService();
            if (string.IsNullOrEmpty(eventVoucher.EventId))
            {
                eventVoucher.EventId = identifierService.IncrementAndReturnFormattedValue(context, identifierType);
            }
            else
            {
                identifierService.SetSequenceValue(context, identifierType, eventVoucher.EventId);
            }
        }

        /// <summary>
        /// Fills UnitAmountInclusive only on item lines where it is still null, leaving values
        /// already given untouched.
        /// </summary>
        protected virtual void SetNullInclusiveUnitAmounts(TEvent eventVoucher)
        {
            var itemLines = eventVoucher.Lines.OfType<TEventItemLine>();
            var foreignExchangeRate = eventVoucher.CurrencyExchangeRate.GetValueOrDefault(1);
            var isForeignEventVoucher = eventVoucher.ForeignCurrencyId.HasValue;

            foreach (var itemLine in itemLines.Where(itemLine => !itemLine.UnitAmountInclusive.HasValue))
            {
                // The formula divides by the unit count and by (1 - discount/100), so zero counts
                // and full discounts take the copy path below instead, as do lines without a tax
                // transaction.
                if (itemLine.TaxTransaction != null &&
                    itemLine.UnitCount != 0.00M &&
                    itemLine.PercentDiscount != 100)
                {
                    if (isForeignEventVoucher)
                    {
                        // E.g. amount 90, effective tax 9, 2 units, 10% discount: 99 / 2 = 49.5,
                        // then / 0.9 = 55 per unit before discount.
                        var value = (itemLine.AmountForeign.GetValueOrDefault(0) + itemLine.TaxTransaction.EffectiveTaxAmountForeign) /
                                     itemLine.UnitCount /
                                     (1 - itemLine.PercentDiscount / 100);

                        itemLine.UnitAmountInclusiveForeign = RoundingUtility.Round(value, 6);
                        // The local-currency figure is the foreign one divided by the exchange
                        // rate (1 when none is set), rounded to 6 places away from zero; e.g. 55
                        // at rate 1.1 gives 50.
                        itemLine.UnitAmountInclusive = Math.Round(
                            itemLine.UnitAmountInclusiveForeign.GetValueOrDefault() / foreignExchangeRate,
                            6,
                            MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        var value = (itemLine.Amount.Value +
                                     itemLine.TaxTransaction.EffectiveTaxAmount.Value) /
                                     itemLine.UnitCount /
                                     (1 - itemLine.PercentDiscount / 100);

                        itemLine.UnitAmountInclusive = RoundingUtility.Round(value, 6);
                    }
                }
                else
                {
                    if (isForeignEventVoucher)
                    {
                        // Without tax, or with zero count or full discount, the exclusive unit
                        // amount is copied unchanged.
                        itemLine.UnitAmountInclusiveForeign = itemLine.UnitAmountForeign;
                        itemLine.UnitAmountInclusive = Math.Round(
                            itemLine.UnitAmountInclusiveForeign.GetValueOrDefault() / foreignExchangeRate,
                            6,
                            MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        itemLine.UnitAmountInclusive = itemLine.UnitAmount.Value;
                    }
                }
            }
        }

        /// <summary>
        /// A voucher with too little information gets no journal and is closed on its occurrence
        /// date at once.
        /// </summary>
        protected override IJournalTransaction CreateJournalTransaction(Tree<IBusinessOperation> context, TSAPIEvent eventVoucher)
        {
            if (IsTooLittleInformation(eventVoucher))
            {
                eventVoucher.DateClosed = eventVoucher.DateOccurred;
                return null;
            }

            // Freight lines are dropped only when their amount is zero; every other finance line
            // goes to the journal, zero or not.
            var list = eventVoucher.Lines.OfType<IFinanceLine>().Where(financeLine => financeLine.Amount.Value != 0.00M || !(financeLine is TEventFreightLine)).ToList();

            return CreateJournalTransaction(context, eventVoucher, this.JournalType, list, this.IsCreditOperation);
        }

        /// <summary>
        /// Historical vouchers throw. Only vouchers with a card can count as too little
        /// information: those with no lines, or a single line of exactly the freight type, always
        /// do; otherwise it takes no inventory line with an item and non-zero count, no financial
        /// line with a non-zero amount, and a zero total.
        /// </summary>
        private static bool IsTooLittleInformation(TEvent entity)
        {
            if (entity.IsHistorical)
            {
                throw new NotImplementedException();
            }

            var isContactLogOnly = entity.CardId.HasValue;
            var isNoFreightOrLinesOnly = !entity.Lines.Any();
            // GetType is compared exactly, so a line of a type derived from TEventFreightLine does
            // not count as the single freight line.
            var isSingleFreightOnly = entity.Lines.Count == 1 && entity.Lines.First().GetType() == typeof(TEventFreightLine);
            var hasInventoryItemWithCount = entity.Lines.OfType<IInventoryBasedEventLine>().Any(l => l.ItemId.HasValue && l.UnitCount != 0);
            var hasGLGroupingLineWithAmount = entity.Lines.OfType<TEventFinancialLine>().Any(s => s.Amount.Value != 0);
            // Evaluated before the card check, so Amount must have a value even on vouchers
            // without a card.
            var hasZeroAmount = entity.Amount.Value == 0;

            if (!isContactLogOnly)
            {
                return false;
            }

            if (isNoFreightOrLinesOnly || isSingleFreightOnly)
            {
                return true;
            }

            return !hasInventoryItemWithCount && !hasGLGroupingLineWithAmount && hasZeroAmount;
        }

        /// <summary>
        /// Works out two day counts and applies them to the card's average days to pay according to
        /// the update type.
        /// </summary>
        private void UpdateAverageDaysToPay(Tree<IBusinessOperation> context, TSAPIEvent eventVoucher, ClosedVoucherUpdateType closedEventVoucherUpdate, DateTime? dateClosed = null)
        {
            var cardBalanceAndHistoryService = new CardBalanceAndHistoryService();
            var paymentSettlementDate = context.GetPaymentSettlementDate();
            // Unpaid days are 0 once more has been paid than was first loaded; otherwise they are
            // the days from the first loaded occurrence to the settlement date.
            var unpaidAverageDays = eventVoucher.FirstLoadedInclusiveAmount.Value < eventVoucher.PaidToDate.Value ?
                0 :
                (paymentSettlementDate - eventVoucher.FirstLoadedDateOccurred).Days;
            // With no close date given, the settlement date is used; e.g. a voucher dated 10 days
            // before settlement yields averageDays 10, or 0 if overpaid.
            var closedDate = dateClosed ?? paymentSettlementDate;
            var averageDays = eventVoucher.IsOverpaid ?
                0 :
                (closedDate - eventVoucher.DateOccurred).Days;

            // The card check comes after the day counts, so the amounts and dates read above must
            // have values even when this throws.
            if (!eventVoucher.CardId.HasValue)
            {
                throw new ArgumentException("Cannot update average days without a card!");
            }

            var cardId = eventVoucher.CardId.Value;

            switch (closedEventVoucherUpdate)
            {
                    //In the Register case we can get an event voucher beyond unpaid ie. when they are overpaid or we have closed them with inclusive amount still assigned
                    //and there is a payment afterwards.  We want to avoid the negative value that this would introduce hence having a Max of 0.

                case ClosedVoucherUpdateType.Clear:
                    // Clear reports the unpaid day count rather than the days to close.
                    cardBalanceAndHistoryService.UpdateAverageDaysToPay(context, cardId, unpaidAverageDays, closedEventVoucherUpdate);
                    break;
                case ClosedVoucherUpdateType.Register:
                    if (eventVoucher.DateOccurred >= closedDate)
                    {
                        averageDays = 0;
                    }

                    cardBalanceAndHistoryService.UpdateAverageDaysToPay(context, cardId, averageDays, closedEventVoucherUpdate);
                    break;
                case ClosedVoucherUpdateType.RegisterAndClear:
                    // Both figures are applied in turn: unpaid days as a Clear, then days to close
                    // as a Register.
                    cardBalanceAndHistoryService.UpdateAverageDaysToPay(context, cardId, unpaidAverageDays, ClosedVoucherUpdateType.Clear);
                    cardBalanceAndHistoryService.UpdateAverageDaysToPay(context, cardId, averageDays, ClosedVoucherUpdateType.Register);
                    break;
            }
        }
    }
}
