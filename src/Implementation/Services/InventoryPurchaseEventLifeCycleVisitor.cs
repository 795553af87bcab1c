/*
 * Turns a purchase event's item lines into inventory transactions and cost-of-goods journal lines,
 * and queues child business operations on the shared context tree. The base visitor calls the
 * overrides here. Insertion first queues a last-purchased-price update for each item, and only
 * then builds the transactions. Stock lines are processed before returns, and any negative-sale
 * offsets are added after all lines are done. The history edit and the inventory-event check are
 * separate overrides that read the same event lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.Automapper.API;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.API.Services;
using VALNEVIK.JalviBex.API.Settings;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services 
{
    internal class InventoryPurchaseEventLifeCycleVisitor : InventoryEventLifeCycleVisitor<VALNEVIK.Huxley.API.Entities.IPurchaseEvent, VALNEVIK.Huxley.Services.API.Events.ISAPIPurchaseEvent, VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine>
    {
        /// <summary>
        /// Always true, so the base visitor also updates the item history lines for purchase
        /// events.
        /// </summary>
        protected override bool IsHistoryLineUpdateRequired
        {
            get { return true; }
        }

        protected override IEnumerable<VALNEVIK.Huxley.Services.API.Entities.ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation> context, VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent, IList<IJournalTransaction> journalTransactions)
        {   
            // Price updates are queued on the context before any transaction is built, so they sit
            // ahead of the transaction work in the operation tree.
            UpdateLastPurchasedPriceForItems(context, accountingEvent);
            var transactionLists = new List<VALNEVIK.Huxley.Services.API.Entities.ISAPIInventoryTransaction>();
            return CreateInventoryTransactionAndJournalsForEvent(context, transactionLists, accountingEvent, journalTransactions);
        }

        private void UpdateLastPurchasedPriceForItems(VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation> context, VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent)
        {
            // True for every region except Vatix. Only in those regions is the tax-inclusive or
            // discount-adjusted price used.
            var isComplianceRegion = context.GetComplianceRegion() != ComplianceRegion.Vatix;
            // Only the last positive-count line per item is used, so each item gets one price
            // update per event.
            var eventLinesWithLastItemEntry = GetLastEnteredLineForItems(accountingEvent.InventoryEventLines.Cast<IPurchaseEventItemLine>());

            foreach (var eventItemLine in eventLinesWithLastItemEntry)
            {
                // Lines with no item id can come back from the grouping step (null ids compare
                // equal), so they are skipped here.
                if (eventItemLine.ItemId != null)
                {
                    // When a tax-inclusive unit amount is supplied, it is taken as the price
                    // directly and the derived calculation below is skipped.
                    if (isComplianceRegion && eventItemLine.UnitAmountInclusive != null)
                    {
                        context.AddChild(new PurchaseItemUpdateLastPurchasedPriceBusinessOperation(eventItemLine.ItemId.Value, eventItemLine.UnitAmountInclusive.Value));
                        continue;
                    }

                    var unitPrice = eventItemLine.UnitAmount.Value;
                    if (isComplianceRegion && eventItemLine.UnitCount != 0 && eventItemLine.PercentDiscount != 100)
                    {
                        var taxAmount = eventItemLine.TaxTransaction == null ? 0 : eventItemLine.TaxTransaction.EffectiveTaxAmount.Value;
                        // Total cost including tax per unit, grossed back up to the price before
                        // discount. For example, amount 90, tax 9, count 2 and 10% discount give
                        // 99 / 2 = 49.5, then 49.5 / 0.9 = 55. A 100% discount is excluded above
                        // because it would divide by zero.
                        unitPrice = ((eventItemLine.Amount.Value + taxAmount) / eventItemLine.UnitCount) / (1 - (eventItemLine.PercentDiscount / 100));
                    }
                    context.AddChild(new PurchaseItemUpdateLastPurchasedPriceBusinessOperation(eventItemLine.ItemId.Value, unitPrice));
                }
            }
        }

        /// <summary>
        /// For each distinct item id among lines with a positive unit count, picks the last such
        /// line in input order. Output follows each item's first appearance. For example, lines
        /// (item 5, 2), (item 7, 1), (item 5, 3) yield the third line, then the second. Zero and
        /// negative counts are ignored.
        /// </summary>
        protected static IEnumerable<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine> GetLastEnteredLineForItems(IEnumerable<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine> eventLines)
        {
            var finalLines = new List<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine>();
            var distinctItems = eventLines.Where(e => e.UnitCount > 0).Select(e => e.ItemId).Distinct();

            foreach (var itemId in distinctItems)
            {
                finalLines.Add(eventLines.Last(e => e.ItemId == itemId && e.UnitCount > 0));
            }
            return finalLines;
        }

        private IEnumerable<VALNEVIK.Huxley.Services.API.Entities.ISAPIInventoryTransaction> CreateInventoryTransactionAndJournalsForEvent(
            VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation> context,
            IEnumerable<VALNEVIK.Huxley.Services.API.Entities.ISAPIInventoryTransaction> transactionLists,
            VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent,
            IList<IJournalTransaction> journalTransactions)
        {
            var eventLines = GetPurchaseEventItemLines(accountingEvent);
            var itemDictionary = context.GetInventoryItems();
            // One service instance is used for every line and for the offset step, and each call
            // is given the transactions accumulated so far.
            var inventoryTransactionService = new InventoryTransactionService();

            foreach (var line in SortInventoryLinesToProcessInventoryTransactions(eventLines))
            {
                if (line.ItemId != null)
                {
                    var itemId = line.ItemId.Value;
                    // Items absent from the context's inventory item dictionary produce no
                    // transaction.
                    if (!itemDictionary.ContainsKey(itemId))
                    {
                        continue;
                    }
                    var item = itemDictionary[itemId];
                    var purchaseEvent = (VALNEVIK.Huxley.Services.API.Events.ISAPIPurchaseEvent)accountingEvent;
                    // Converts buying units to stock units. For example, 2 cartons of 6 items each
                    // give 12.
                    var numberBuyingUnit = line.UnitCount * item.NumberItemsPerBuyingUnit;
                    var taxAmount = default(decimal);
                    if (line.TaxTransaction != null)
                    {
                        taxAmount = line.TaxTransaction.Component.OfType<ITaxTransactionComponent>().Sum(x => x.Amount.Value);
                    }
                    // A zero count falls back to the line's unit amount. Otherwise, tax-inclusive
                    // cost is spread over stock units: amount 120 plus tax 12 over 12 units gives
                    // 11.
                    var unitCost = line.UnitCount == 0 ? line.UnitAmount.Value : ((line.Amount.Value + taxAmount) / numberBuyingUnit);
                    transactionLists = transactionLists.Concat(inventoryTransactionService.CreatePurchaseEventTransaction(context, transactionLists, 
                                    purchaseEvent.DateOccurred, purchaseEvent, 
                                    numberBuyingUnit, unitCost, line.Amount.Value + taxAmount,
                                    item.AssetAccountId.Value, item.CostOfSalesAccountId, line.ItemId.Value, line.LocationId.Value));
                }
            }
            // Runs once after all lines, so the offsets see every purchase transaction from this
            // event.
            var negativeSaleTransactions = inventoryTransactionService.OffsetPurchaseEventWithNegativeSale(context, accountingEvent.DateOccurred, accountingEvent, transactionLists);
            transactionLists = transactionLists.Concat(negativeSaleTransactions);

            // Cost-of-goods lines are appended to the caller's journal list from the full set,
            // offsets included.
            AddCostOfGoodSoldJournalLinesToJournalTransaction(journalTransactions, transactionLists, false);
            
            return transactionLists;
        }

        private static List<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine> GetPurchaseEventItemLines(VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent)
        {
            return accountingEvent.InventoryEventLines.Cast<IPurchaseEventItemLine>().ToList();
        }

        private static IEnumerable<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine> SortInventoryLinesToProcessInventoryTransactions(IList<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine> eventLines)
        {
            // Zero and positive counts come first, then negatives. Each group keeps its original
            // order, so incoming stock is recorded before returns.
            return eventLines.Where(e => e.UnitCount >= 0).Concat(eventLines.Where(e => e.UnitCount < 0));
        }

        protected override void EditHistoryForItemFromEventLinesForUpdate(VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation> context, int itemId, VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent, ICollection<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventItemLine> eventLinesForItem, IEnumerable<VALNEVIK.Huxley.Services.API.Entities.ISAPIInventoryTransaction> inventoryTransactions)
        {
            // System COGS adjustments for this item are summed with their sign flipped. Amounts of
            // -3.456 and -1.2 give 4.656, which rounds to 4.66 on the next line.
            var systemAdjustmentForItem = inventoryTransactions.Where(i => i.ItemId == itemId 
                                            && i.IsSystemCogsAdjustment()).Sum(invTran => invTran.UnitAmount * -1);
            systemAdjustmentForItem = VALNEVIK.Huxley.Utilities.RoundingUtility.Round(systemAdjustmentForItem, 2);
            // Registers the item's total units and amount for the event's year and month, together
            // with the rounded adjustment.
            context.AddChild(new ItemRegisterPurchaseEventUpdateBusinessOperation(itemId, accountingEvent.DateOccurred.Year,
                            accountingEvent.DateOccurred.Month, eventLinesForItem.Sum(l => l.UnitCount), eventLinesForItem.Sum(l => l.Amount.Value), systemAdjustmentForItem));
        }

        protected override bool IsInventoryEvent(VALNEVIK.Huxley.API.Entities.IPurchaseEvent accountingEvent)
        {
            // Counts item lines in the general Lines collection, not in InventoryEventLines. An
            // event with no item lines is not treated as an inventory event.
            return accountingEvent.Lines.OfType<IPurchaseEventItemLine>().Count() > 0;
        }
    }
}
