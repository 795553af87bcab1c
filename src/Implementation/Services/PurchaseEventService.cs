/*
 * Specialises the generic voucher service for purchases. It fixes the journal type, credit
 * direction, default purchases account and identifier sequence, and chooses a posting account for
 * items. Before insert or update, it spreads rounding remainders across financial lines (skipped
 * for reversals on insert). New events also get a lifecycle id, then control passes to the base.
 * It writes a contact log entry with the purchase number and total, and fills missing
 * tax-inclusive unit prices from line amount and tax.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Core.Utilities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.Core;

#endregion

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <inheritdoc cref="IPurchaseEventService" />
    public class PurchaseEventService : EventVoucherService<ISAPIPurchaseEvent,
                                                            IPurchaseEvent,
                                                            IPurchaseEventLineBase,
                                                            IPurchaseEventFinancialLine,
                                                            IPurchaseEventItemLine,
                                                            IPurchaseEventFreightLine,
                                                            IPurchaseEventMiscellaneousLine>,
                                        IPurchaseEventService
    {
        /// <summary>
        /// Supplies the inventory purchase life-cycle visitor to the base class.
        /// </summary>
        public PurchaseEventService()
            : base(new InventoryPurchaseEventLifeCycleVisitor())
        {
        }

        protected override DefaultAccountSettingType DefaultAccountSettingType =>
            DefaultAccountSettingType.PurchasesAccountId;

        protected override bool IsCreditOperation => true;
        protected override SourceJournalType JournalType => SourceJournalType.Purchases;

        /// <summary>
        /// Picks the first non-null of asset, cost-of-sales and expense account. An item with only
        /// an expense account posts there; one with both asset and expense accounts posts to the
        /// asset account.
        /// </summary>
        protected override int? PostingAccountId(IItemProjection item)
        {
            return item.AssetAccountId ?? item.CostOfSalesAccountId ?? item.ExpenseAccountId;
        }

        /// <summary>
        /// Miscellaneous vouchers draw numbers from the expense purchases sequence and all others
        /// from the purchases sequence, so the two kinds keep separate numbering.
        /// </summary>
        protected override IdentifierSequenceEventType GetIdentifierSequenceEventType(IPurchaseEvent eventVoucher)
        {
            return eventVoucher.IsMiscellaneousVoucher()
                       ? IdentifierSequenceEventType.PurchasesForExpense
                       : IdentifierSequenceEventType.Purchases;
        }

        /// <summary>
        /// The separate-sales flag has no effect for purchases; the choice is the same as in the
        /// single-argument overload.
        /// </summary>
        protected override IdentifierSequenceEventType
            GetIdentifierSequenceEventType(IPurchaseEvent eventVoucher, bool SeparateSalesIdentifiers)
        {
            return GetIdentifierSequenceEventType(eventVoucher);
        }

        protected override void AddContactLog(ISAPIPurchaseEvent eventVoucher,
                                              Tree<IBusinessOperation> context)
        {
            // The log text shows the event number and the amount plus effective tax, formatted as
            // currency in the current culture: 100 plus 10 tax shows as 110. The selector passes
            // the purchases auto-log setting.
            eventVoucher.AddContactLog(
                context,
                eventVoucher.CardId,
                settings => settings.AutoLogForPurchases,
                voucher => $"Purchase No. {voucher.EventId} for {(voucher.Amount.Value + voucher.EffectiveTaxAmount.Value).ToString("C")}");
        }

        protected override void OnInsertEvent(Tree<IBusinessOperation> context,
                                              ISAPIPurchaseEvent purchaseEvent)
        {
            if (!purchaseEvent.IsReversal)
            {
                DistributeRemainderHelper.DistributeRemainders(purchaseEvent.Lines.OfType<PurchaseEventFinancialLine>(),
                                                               purchaseEvent);
            }

            // Only a missing lifecycle id is filled, so an id already on the event survives
            // insert.
            if (purchaseEvent.LifecycleUID == null)
            {
                purchaseEvent.LifecycleUID = BusinessEventLifeCycleUidHelper.GetNewId();
            }

            base.OnInsertEvent(context, purchaseEvent);
        }

        protected override void OnUpdateEvent(Tree<IBusinessOperation> context,
                                              ISAPIPurchaseEvent purchaseEvent)
        {
            // Unlike insert, remainders are redistributed on every update, reversal or not.
            DistributeRemainderHelper.DistributeRemainders(purchaseEvent.Lines.OfType<PurchaseEventFinancialLine>(),
                                                           purchaseEvent);
            base.OnUpdateEvent(context, purchaseEvent);
        }

        /// <summary>
        /// After the base pass, fills the tax-inclusive unit price for each line whose inclusive
        /// price is null or zero; lines with a non-zero value keep it.
        /// </summary>
        protected override void SetNullInclusiveUnitAmounts(IPurchaseEvent eventVoucher)
        {
            base.SetNullInclusiveUnitAmounts(eventVoucher);

            // A missing exchange rate counts as 1, so the local price then equals the foreign one.
            var exchangeRate = eventVoucher.CurrencyExchangeRate ?? 1m;
            var isForeignCurrency = eventVoucher.ForeignCurrencyId.HasValue;

            foreach (IPurchaseEventLine line in eventVoucher.Lines.OfType<IPurchaseEventLine>())
            {
                if (line.UnitAmountInclusive != null && line.UnitAmountInclusive != 0)
                {
                    continue;
                }

                // Derives the price from amount plus tax only when tax exists and no divisor can
                // be zero. A unit count of 0, or a 100 percent discount (which makes the divisor 1
                // - 1), falls through to copying the exclusive unit price.
                if (line.TaxTransaction != null && line.UnitCount != null && line.UnitCount != 0 && line.PercentDiscount != 100)
                {
                    if (isForeignCurrency)
                    {
                        // Work out AmountInclusive first
                        line.UnitAmountInclusiveForeign = Math.Round((((line.AmountForeign ?? 0) + line.TaxTransaction.EffectiveTaxAmountForeign) / line.UnitCount.Value) / (1m - ((line.PercentDiscount ?? 0) / 100m)), 6, MidpointRounding.AwayFromZero);
                        // The local price is the foreign one divided by the rate: 50 foreign at a
                        // rate of 0.5 gives 100.
                        line.UnitAmountInclusive = Math.Round(line.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate, 6, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        // Adds tax back to the line amount, divides by units, undoes the discount,
                        // and rounds half away from zero to six places. For example, amount 90,
                        // tax 9, 3 units and a 10 percent discount give 99 / 3 = 33, then 33 / 0.9
                        // = 36.666667.
                        line.UnitAmountInclusive = Math.Round((((line.Amount.Value) + line.TaxTransaction.EffectiveTaxAmount.Value) / line.UnitCount.Value) / (1m - ((line.PercentDiscount ?? 0) / 100m)), 6, MidpointRounding.AwayFromZero);
                    }
                }
                else
                {
                    // Without tax or a usable unit count, the exclusive unit price is copied
                    // unchanged. In foreign currency, the local value is again the foreign value
                    // divided by the rate.
                    if (isForeignCurrency)
                    {
                        line.UnitAmountInclusiveForeign = line.UnitAmountForeign;
                        line.UnitAmountInclusive = Math.Round(line.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate, 6, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        line.UnitAmountInclusive = line.UnitAmount;
                    }
                }
            }
        }
    }
}
