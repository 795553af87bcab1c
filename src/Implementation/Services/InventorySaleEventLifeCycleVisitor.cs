/*
 * Turns a sale event's item lines into inventory transactions and cost-of-goods-sold journal
 * lines, and queues a per-item register update. InsertInventoryTransactionsForEvent starts from an
 * empty list and hands off to CreateInventoryTransactionAndJournalsForEvent. That method walks the
 * item lines with negative unit counts first, asks InventoryTransactionService for sell
 * transactions, and writes journal lines to the event's single journal transaction. It then
 * offsets purchases against negative sales. EditHistoryForItemFromEventLinesForUpdate adds an item
 * register business operation to the context tree, with totals and a rounded cost balance taken
 * from the transactions.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.JalviBex.API.Entities;
    using VALNEVIK.JalviBex.API.Utilities;
    using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.QueryRepository.Utilities;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.API.Projections;
    using VALNEVIK.Huxley.BusinessLayer.API;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.Utilities.Core;

    /// <summary>
    /// Sale-event specialisation of the generic inventory life-cycle visitor, typed to sale events
    /// and their item lines.
    /// </summary>
    internal class InventorySaleEventLifeCycleVisitor : InventoryEventLifeCycleVisitor<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>
    {
        /// <summary>
        /// The transaction list starts empty, so everything returned comes from the service calls
        /// made for this event.
        /// </summary>
        protected override IEnumerable<ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(
            Tree<IBusinessOperation> context,
            ISaleEvent accountingEvent,
            IList<IJournalTransaction> journalTransactions)
        {
            var inventoryTransactionList = new List<ISAPIInventoryTransaction>();

            return this.CreateInventoryTransactionAndJournalsForEvent(
                context,
                accountingEvent,
                inventoryTransactionList,
                journalTransactions);
        }

        /// <summary>
        /// Always true for sale events, so the history update path runs on every update.
        /// </summary>
        protected override bool IsHistoryLineUpdateRequired
        {
            get { return true; }
        }

        protected override void EditHistoryForItemFromEventLinesForUpdate(
            Tree<IBusinessOperation> context,
            int itemId,
            ISaleEvent accountingEvent,
            ICollection<ISaleEventItemLine> eventLinesForItem,
            IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {
            // A new event counts every supplied transaction, while an existing one counts only
            // those linked to a business event id.
            var eventCreatedInventoryTransactions =
                accountingEvent.IsNew ? inventoryTransactions : inventoryTransactions.Where(inv => inv.BusinessEventId.HasValue);

            // Each transaction gives UnitAmount × Quantity × -1; e.g. 2.50 × 4 gives -10.00,
            // summed for this item only and then rounded to two places.
            var inventoryTransacionItemHistoryBalance = eventCreatedInventoryTransactions
                                                       .Where(i => i.ItemId == itemId)
                                                       .Sum(invTran => invTran.UnitAmount * (decimal)invTran.Quantity * -1);

            inventoryTransacionItemHistoryBalance = inventoryTransacionItemHistoryBalance.Round(2);

            // Register entry is keyed by the event's year and month and carries total units and
            // total amount over this item's lines.
            context.AddChild(new ItemRegisterSaleEventUpdateBusinessOperation(
                itemId,
                accountingEvent.DateOccurred.Year,
                accountingEvent.DateOccurred.Month,
                eventLinesForItem.Sum(l => l.UnitCount),
                eventLinesForItem.Sum(l => l.Amount.Value),
                inventoryTransacionItemHistoryBalance));
        }

        private IEnumerable<ISAPIInventoryTransaction> CreateInventoryTransactionAndJournalsForEvent(
            Tree<IBusinessOperation> context,
            ISaleEvent accountingEvent,
            IList<ISAPIInventoryTransaction> inventoryTransactionList,
            IList<IJournalTransaction> journalTransactions)
        {
            // Lazy filter over the incoming list object, evaluated only when the final Except
            // runs.
            var nonAdjustmentTransactions = inventoryTransactionList.Where(t => !t.IsSystemCogsAdjustment());
            var journalCollection = new List<ISAPIInventoryTransaction>();
            var repository = new InventoryTransactionService();
            var eventLines = GetSaleEventItemLines(accountingEvent);
            var itemDictionary = context.GetInventoryItems();

            foreach (var eventLine in SortInventoryLinesToProcessInventoryTransactions(eventLines))
            {
                // Lines with no item, or an item absent from the context's inventory items,
                // produce no transactions.
                if (eventLine.ItemId == null)
                {
                    continue;
                }

                if (!itemDictionary.ContainsKey(eventLine.ItemId.Value))
                {
                    continue;
                }

                var item = itemDictionary[eventLine.ItemId.Value];

                // Quantity sent is selling units times items per unit, e.g. 3 × 12 = 36. The
                // accumulated list is passed so each line sees transactions created by earlier
                // lines.
                var calculateTransactionResult =
                    repository.CreateSellItemTransaction(context, (ISAPISaleEvent)accountingEvent, inventoryTransactionList,
                        accountingEvent.DateOccurred, eventLine.ItemId.Value, eventLine.LocationId, item.AssetAccountId,
                        item.CostOfSalesAccountId, eventLine.UnitCount*item.NumberItemsPerSellingUnit).ToList();

                // Only InventoryTransaction entries are journaled here, tagged with the line's
                // job; Single() throws unless exactly one journal transaction was supplied.
                foreach (
                    var newInventoryTransaction in
                        calculateTransactionResult
                            .Where(x => x.EntryType == InventoryEntryType.InventoryTransaction))
                {
                    journalCollection.Add(newInventoryTransaction);
                    this.AddCostOfGoodSoldJournalLinesToJournalTransaction(
                        journalTransactions.Single(),
                        newInventoryTransaction,
                        cogsJobId: eventLine.JobId);
                }

                // Results are appended so the next line and the offset step work against
                // everything created so far.
                inventoryTransactionList = inventoryTransactionList.Concat(calculateTransactionResult).ToListWithCheck();
            }

            // Offsetting runs once, after every line has been processed.
            var offsetResult =
                repository.OffsetPurchaseEventWithNegativeSale(context, accountingEvent.DateOccurred, (ISaleEvent) accountingEvent,
                    inventoryTransactionList);

            inventoryTransactionList = inventoryTransactionList.Concat(offsetResult).ToListWithCheck();

            // Remaining transactions not already journaled in the loop, such as offset results,
            // get COGS lines without a job id; Except also drops duplicates.
            foreach (var transaction in inventoryTransactionList.Except(nonAdjustmentTransactions))
            {
                if (journalCollection.Contains(transaction) == false)
                    this.AddCostOfGoodSoldJournalLinesToJournalTransaction(
                        journalTransactions.Single(),
                        transaction);
            }
            return inventoryTransactionList;
        }

        private static List<ISaleEventItemLine> GetSaleEventItemLines(ISaleEvent accountingEvent)
        {
            // Cast throws InvalidCastException if any inventory line is not a sale item line.
            return ((IInventoryBasedEvent)accountingEvent).InventoryEventLines.Cast<ISaleEventItemLine>().ToList();
        }

        /// <summary>
        /// Negative counts come first, then positive ones, and zero counts are dropped; e.g. [5,
        /// -2, 0, 3] becomes [-2, 5, 3].
        /// </summary>
        private static IEnumerable<ISaleEventItemLine> SortInventoryLinesToProcessInventoryTransactions(
            List<ISaleEventItemLine> eventLines)
        {
            return eventLines.Where(e => e.UnitCount < 0).Concat(eventLines.Where(e => e.UnitCount > 0));
        }

        /// <summary>
        /// An event counts as inventory-based when at least one of its lines is a sale item line.
        /// </summary>
        protected override bool IsInventoryEvent(ISaleEvent accountingEvent)
        {
            return accountingEvent.Lines.OfType<ISaleEventItemLine>().Any();
        }
    }
}
