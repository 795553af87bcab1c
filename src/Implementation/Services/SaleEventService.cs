/*
 * Configures the generic voucher service for sales: receivables as the default account, the sale
 * journal, item income accounts for posting, and identifier sequences chosen by voucher kind.
 * Before the base insert it fills in defaults on the event, and after it the salesperson's
 * activity is queued. It also derives tax-inclusive unit prices for lines that lack them, from
 * line amount, tax, unit count and discount, converting through the exchange rate when a foreign
 * currency is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Core;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class SaleEventService :
        EventVoucherService<ISAPISaleEvent, ISaleEvent, ISaleEventLineBase, ISaleEventFinancialLine, ISaleEventItemLine, ISaleEventFreightLine,
            ISaleEventMiscellaneousLine>, ISaleEventService
    {
        /// <summary>
        /// Sales always pass the inventory sale life-cycle visitor to the base constructor.
        /// </summary>
        public SaleEventService() : base(new InventorySaleEventLifeCycleVisitor())
        {
        }

        protected override DefaultAccountSettingType DefaultAccountSettingType =>
            DefaultAccountSettingType.AccountsReceivable;

        protected override bool IsCreditOperation => false;
        protected override SourceJournalType JournalType => SourceJournalType.Sale;

        protected override int? PostingAccountId(IItemProjection item) => item.IncomeAccountId;

        protected override IdentifierSequenceEventType GetIdentifierSequenceEventType(ISaleEvent eventVoucher)
        {
            if (eventVoucher.IsMiscellaneousVoucher())
            {
                return IdentifierSequenceEventType.MiscSale;
            }
            return IdentifierSequenceEventType.Sale;
        }

        /// <summary>
        /// With separate identifiers on, miscellaneous vouchers use MiscSale and all others use
        /// ServiceSale. With it off, the one-argument overload returns MiscSale or Sale, so
        /// miscellaneous vouchers get MiscSale either way.
        /// </summary>
        protected override IdentifierSequenceEventType GetIdentifierSequenceEventType(ISaleEvent eventVoucher, bool SeparateSalesIdentifiers)
        {
            if (SeparateSalesIdentifiers)
            {
                if (eventVoucher.IsMiscellaneousVoucher())
                {
                    return IdentifierSequenceEventType.MiscSale;
                }
                return IdentifierSequenceEventType.ServiceSale;
            }

            return GetIdentifierSequenceEventType(eventVoucher);
        }

        protected override void AddContactLog(ISAPISaleEvent eventVoucher, Tree<IBusinessOperation> context)
        {
            // The logged figure is the amount plus effective tax, and logging follows the card's
            // sales auto-log setting.
            eventVoucher.AddContactLog(context, eventVoucher.CardId,
                projection => projection.AutoLogForSales,
                tp => $"Sale No. {tp.EventId} for {tp.Amount.Value + tp.EffectiveTaxAmount.Value:C}");
        }

        protected override void OnInsertEvent(Tree<IBusinessOperation> context, ISAPISaleEvent saleEvent)
        {
            // Remainders are distributed only for non-reversal sales, and only over lines of the
            // concrete SaleEventFinancialLine type.
            if (!saleEvent.IsReversal)
            {
                DistributeRemainderHelper.DistributeRemainders(saleEvent.Lines.OfType<SaleEventFinancialLine>(), saleEvent);
            }
            
            if (!saleEvent.OnlinePaymentMethod.HasValue)
            {
                saleEvent.OnlinePaymentMethod = 1;
            }
            
            // Both property flags are added only when absent, so stored values win. When the
            // event's own flag is null, surcharge defaults to allowed and BPay to not allowed.
            if (!saleEvent.Properties.ContainsKey(EventPropertyKeys.CanApplySurcharge))
            {
                saleEvent.Properties.Add(EventPropertyKeys.CanApplySurcharge,
                    new PropertyObject(saleEvent.CanApplySurcharge.GetValueOrDefault(true)));
            }

            if (!saleEvent.Properties.ContainsKey(EventPropertyKeys.CanApplyBPay))
            {
                saleEvent.Properties.Add(EventPropertyKeys.CanApplyBPay,
                    new PropertyObject(saleEvent.CanApplyBPay.GetValueOrDefault(false)));
            }
            // The defaults above are set before the base insert, so the base receives the
            // completed event.
            base.OnInsertEvent(context, saleEvent);

            //call activity account service
            if (saleEvent.SalesPersonId.HasValue)
            {
                var cardRegisterService = new CardRegisterService();
                // Queued once the base insert has run; it records the sale amount less freight
                // against the salesperson's card for the sale's month.
                cardRegisterService.AddToActivity(context,
                    saleEvent.SalesPersonId.Value,
                    saleEvent.DateOccurred,
                    saleEvent.Amount.Value - saleEvent.FreightAmount);
            }
        }

        protected override void SetNullInclusiveUnitAmounts(ISaleEvent eventVoucher)
                {
                    base.SetNullInclusiveUnitAmounts(eventVoucher);

                    // A missing exchange rate counts as 1, and any foreign currency id switches
                    // lines to the foreign-amount path.
                    decimal exchangeRate = eventVoucher.CurrencyExchangeRate ?? 1;
                    bool isIntercompany = eventVoucher.ForeignCurrencyId != null;

                    foreach (var line in eventVoucher.Lines.OfType<ISaleEventLine>())
                    {
                        //have inclusive
                        if (line.UnitAmountInclusive.HasValue && line.UnitAmountInclusive.Value != 0)
                        {
                            continue;
                        }

                        //not tax line
                        if (line.TaxTransaction == null || line.UnitCount == null || line.UnitCount.Value == 0 || line.PercentDiscount == 100)
                        {
                            if (isIntercompany)
                            {
                                line.UnitAmountInclusiveForeign = line.UnitAmountForeign;
                                // Foreign prices are converted by dividing by the rate, then
                                // rounded to 6 places with halves away from zero.
                                line.UnitAmountInclusive = Decimal.Round(line.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate, 6, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                line.UnitAmountInclusive = line.UnitAmount;
                            }

                            continue;
                        }

                        //tax line
                        if (isIntercompany)
                        {
                            // Same formula as the base-currency path, on foreign amounts. The
                            // base-currency price is then derived from the rounded foreign one;
                            // for example, 55 foreign at rate 0.5 gives 110.
                            line.UnitAmountInclusiveForeign =
                                Decimal.Round((line.AmountForeign.GetValueOrDefault() + line.TaxTransaction.EffectiveTaxAmountForeign) / (line.UnitCount.Value)
                                    / (decimal.One - (line.PercentDiscount.GetValueOrDefault() / 100m)),
                                    6, MidpointRounding.AwayFromZero);
                            line.UnitAmountInclusive = Decimal.Round(line.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate, 6, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            // Example: amount 90, tax 9, 2 units and a 10% discount give 99 / 2 =
                            // 49.5, then / 0.9 = 55 per unit before discount, tax included.
                            line.UnitAmountInclusive =
                                Decimal.Round((line.Amount.Value + line.TaxTransaction.EffectiveTaxAmount.Value) / (line.UnitCount.Value)
                                    / (decimal.One - (line.PercentDiscount.GetValueOrDefault() / 100m)),
                                    6, MidpointRounding.AwayFromZero);
                        }
                    }

                    // Time billing lines are filled only when the inclusive price is null, not
                    // when it is zero, and no discount is applied to them.
                    foreach (var line in eventVoucher.Lines.OfType<ISaleEventTimeBillingLine>().Where(line => !line.UnitAmountInclusive.HasValue))
                    {
                        line.UnitAmountInclusive = line.TaxTransaction == null || line.UnitCount == Decimal.Zero ?
                            line.UnitAmount.Value : line.UnitAmount.Value + line.TaxTransaction.EffectiveTaxAmount.Value / line.UnitCount;
                    }
                }
    }
}
