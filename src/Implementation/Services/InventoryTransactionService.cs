/*
 * Turns sale and purchase events into inventory transactions and keeps the inventory pools behind
 * them in step. InventoryPoolService does the pool work, and LocationService supplies a default
 * location. Every transaction is built by CreateInventoryTransaction, which also adds a
 * CreateInventoryTransactionBusinessOperation under the context tree passed to each method.
 * Positive sales and purchase reversals consume average-cost pools, falling back to a new
 * negative-inventory pool when none is found. Returns and new purchases open known-cost pools, and
 * a purchase with zero quantity but a nonzero total opens a revalue pool.
 * OffsetPurchaseEventWithNegativeSale matches open known-cost pools against open negative pools
 * and posts the cost difference.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using VALNEVIK.JalviBex.BusinessLayer.API.Services;
    using VALNEVIK.JalviBex.BusinessLayer.Extensions;
    using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.QueryRepository.Utilities;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.API.Projections;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.Utilities.Core;
    using VALNEVIK.Huxley.Utilities.General;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Generates Debiting/Crediting of inventory.
    /// </summary>
    public class InventoryTransactionService : BusinessObjectService<ISAPIInventoryTransaction>, IInventoryTransactionService
    {
        /// <summary>
        /// Used only to fill in a location when a sale arrives without one.
        /// </summary>
        private static ILocationProjection GetDefaultLocation(Tree<IBusinessOperation> context)
        {
            return new LocationService().GetDefaultLocation(context);
        }

        /// <summary>
        /// Positive quantities consume existing stock, negative quantities return stock, and zero
        /// yields an empty sequence with no operation added. The pools referenced by the supplied
        /// inventoryTransactions seed the search for stock to consume.
        /// </summary>
        public IEnumerable<ISAPIInventoryTransaction> CreateSellItemTransaction(
            Tree<IBusinessOperation> context,
            VALNEVIK.Huxley.Services.API.Events.ISAPISaleEvent businessEvent,
            IEnumerable<ISAPIInventoryTransaction> inventoryTransactions,
            DateTime transactionDate,
            int itemId,
            int? locationId,
            int? assetAccountId,
            int? cogsAccountId,
            decimal quantity)
        {
            // A null location is replaced before either branch, so the pool calls below can read
            // locationId.Value.
            locationId = locationId ?? GetDefaultLocation(context).Id;

            // A negative sale quantity returns stock. It goes back into a new known-cost pool at
            // the on-hand average cost while stock is held, else at the last or standard cost.
            if (quantity < 0)
            {
                var transactions = new List<ISAPIInventoryTransaction>();
                // The same cost prices both the new pool and the transaction, so the returned
                // stock carries one unit cost throughout.
                var averageCost = GetAverageOrLastKnownCostForItem(context, itemId);
                // The quantity is negated so the pool and the credit transaction both carry a
                // positive amount; for a sale of -3 both record 3.
                ISAPIInventoryPool pool = new InventoryPoolService().CreateKnownCostPool(context, itemId, locationId.Value, -quantity, averageCost);
                ISAPIInventoryTransaction tiTransaction = CreateInventoryTransaction(
                    context,
                    pool,
                    itemId,
                    assetAccountId,
                    cogsAccountId,
                    InventoryEntryType.Credit,
                    InventoryTransactionTypes.Sale,
                    transactionDate,
                    -quantity,
                    averageCost);
                transactions.Add(tiTransaction);

                return transactions;
            }
            else if (quantity > 0)
            {
                // Only pools referenced by earlier transactions are looked up here; the decrement
                // method falls back to searching the context when none of them fits.
                var poolIds = inventoryTransactions.Select(transaction => transaction.InventoryPoolId);
                var pools = new InventoryPoolService().GetOpenInventoryPoolsById(context, poolIds).ToList();
                // The trailing null means no pool cost is passed when a pool is chosen.
                return this.CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventory(
                    context,
                    businessEvent,
                    itemId,
                    locationId.Value,
                    assetAccountId,
                    cogsAccountId,
                    pools,
                    InventoryTransactionTypes.Sale,
                    transactionDate,
                    quantity,
                    null);
            }

            // Reached only when quantity is exactly zero.
            return Enumerable.Empty<ISAPIInventoryTransaction>();
        }

        /// <summary>
        /// Used by the offset path, where the on-hand average is the cost at which the known-cost
        /// pool is decremented.
        /// </summary>
        private static decimal GetOnHandAverageCostForInventoriedItemId(Tree<IBusinessOperation> context, int itemId)
        {
            return new InventoryPoolService().GetOnHandAverageCostForInventoriedItemId(context, itemId);
        }

        /// <summary>
        /// The return, consumption and revalue paths all use this public wrapper for the item's
        /// current cost.
        /// </summary>
        public decimal GetAverageOrLastKnownCostForItem(Tree<IBusinessOperation> context, int itemId)
        {
            return new InventoryPoolService().GetAverageOrLastKnownCostForItem(context, itemId);
        }

        /// <summary>
        /// Consumes quantity in one or more passes, each producing one credit transaction with a
        /// negative quantity; both callers here pass a positive quantity. Each pass draws from the
        /// first matching average-cost pool, looked for first in the supplied list and then in the
        /// context. When no pool is found, the whole remainder goes into a new negative-inventory
        /// pool priced by GetUnitAmountForNegativeInventoryTransaction.
        /// </summary>
        private IEnumerable<ISAPIInventoryTransaction> CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventory(
            Tree<IBusinessOperation> context,
            IAggregateRoot businessEvent,
            int itemId,
            int locationId,
            int? assetAccountId,
            int? cogsAccountId,
            IEnumerable<ISAPIInventoryPool> inventoryPools,
            InventoryTransactionTypes transactionType,
            DateTime transactionDate,
            decimal quantity,
            decimal? openPoolCost)
        {
            var transactions = new List<ISAPIInventoryTransaction>();

            decimal quantityRemaining = quantity;

            IList<ISAPIInventoryPool> pools = inventoryPools.ToListWithCheck();
            // A do-while, so at least one transaction is produced before the remainder is ever
            // tested.
            do
            {
                var pool = new InventoryPoolService().GetFirstAverageCostPoolFromList(pools, itemId, locationId, openPoolCost)
                            ?? new InventoryPoolService().GetFirstAverageCostPool(context, itemId, locationId, openPoolCost);
                // The null test and the size test are combined before the conditional applies. The
                // pass takes the full remainder when there is no pool or the pool holds more, and
                // otherwise empties the pool. For 10 units against a pool of 4, 4 are taken;
                // against a pool of 15, all 10 are.
                var quantityDecremented = pool == null || (decimal)pool.Quantity > quantityRemaining ? quantityRemaining : (decimal)pool.Quantity;

                // Continuing that example, 10 - 4 leaves 6 for the next pass; a pass with no pool
                // takes everything and leaves 0, which ends the loop.
                quantityRemaining = quantity - quantityDecremented;

                ISAPIInventoryTransaction transaction;

                if (pool == null)
                {
                    // no known cost pool just create negative inventory
                    var unitAmount = this.GetUnitAmountForNegativeInventoryTransaction(context, transactionType, itemId);
                    // Here quantity equals quantityDecremented, because with no pool the whole
                    // remainder is taken.
                    ISAPIInventoryPool negativeInventoryPool = new InventoryPoolService().CreateNegativeInventoryPool(context, itemId,
                        locationId, unitAmount, quantity);

                    transaction = this.CreateInventoryTransaction(
                        context,
                        negativeInventoryPool,
                        itemId,
                        assetAccountId,
                        cogsAccountId,
                        InventoryEntryType.Credit,
                        transactionType,
                        transactionDate,
                        -quantityDecremented,
                        unitAmount);
                }
                else
                {
                    // The cost is read again on each pass, and the same value both decrements the
                    // pool and prices the transaction.
                    var averageCost = GetAverageOrLastKnownCostForItem(context, itemId);
                    ISAPIInventoryPool decreasedAverageCostPool = new InventoryPoolService().DecrementAverageCostPool(context, pool, quantityDecremented, averageCost);

                    transaction = this.CreateInventoryTransaction(
                        context,
                        decreasedAverageCostPool,
                        itemId,
                        assetAccountId,
                        cogsAccountId,
                        InventoryEntryType.Credit,
                        transactionType,
                        transactionDate,
                        -quantityDecremented,
                        averageCost);

                    // Links the transaction to the pool that was found; InventoryPoolId is what
                    // the sale, purchase and offset paths read to look pools up again.
                    transaction.InventoryPoolId = pool.Id;
                }

                transactions.Add(transaction);
                // Carries the remainder into the next pass, so that pass's subtraction starts from
                // what is still owed.
                quantity = quantityRemaining;
            }
            while (quantityRemaining > decimal.Zero);

            return transactions;
        }

        /// <summary>
        /// Revalue transactions take the item's average or last known cost; every other type takes
        /// the standard cost or the tax-exclusive last purchase price per item.
        /// </summary>
        internal decimal GetUnitAmountForNegativeInventoryTransaction(Tree<IBusinessOperation> context, InventoryTransactionTypes transactionType, int itemId)
        {
            return transactionType != InventoryTransactionTypes.Revalue
                       ? this.GetStandardCostOrTaxExlusiveLastPurchasedPrice(context, itemId)
                       : this.GetAverageOrLastKnownCostForItem(context, itemId);
        }

        /// <summary>
        /// Returns zero when the item is absent from the context's inventory items, so the negative
        /// pool is then priced at zero.
        /// </summary>
        private decimal GetStandardCostOrTaxExlusiveLastPurchasedPrice(Tree<IBusinessOperation> context, int itemId)
        {
            var unitAmount = 0M;
            var inventoryItems = context.GetInventoryItems();
            if (inventoryItems.ContainsKey(itemId))
            {
                var item = inventoryItems[itemId];
                var totalPrice = this.GetTotalPrice(context, item);
                // The price is per buying unit, so it is divided down to one item: a last price of
                // 120 with 12 items per buying unit gives 10.
                unitAmount = totalPrice / GetBuyRatio(item);
            }

            return unitAmount;
        }

        /// <summary>
        /// A zero items-per-unit count is treated as 1, so the division above never divides by zero
        /// and the price is used as is.
        /// </summary>
        private static decimal GetBuyRatio(IInventoryItemProjection inventoryItem)
        {
            return inventoryItem.NumberItemsPerBuyingUnit == 0M ? 1.0M : inventoryItem.NumberItemsPerBuyingUnit;
        }

        /// <summary>
        /// A nonzero last purchase price wins; a zero one falls back to the item's standard cost.
        /// </summary>
        private decimal GetTotalPrice(Tree<IBusinessOperation> context, IInventoryItemProjection inventoryItem)
        {
            return inventoryItem.LastPurchasedPrice != 0M
                ? this.GetLastPurchasedPriceForComplianceRegion(context, inventoryItem)
                : inventoryItem.StandardCost;
        }

        /// <summary>
        /// For the India compliance region the stored last purchase price is used unchanged;
        /// elsewhere the buy tax is taken out first.
        /// </summary>
        private decimal GetLastPurchasedPriceForComplianceRegion(Tree<IBusinessOperation> context, IInventoryItemProjection inventoryItem)
        {
            return context.GetComplianceRegion() == ComplianceRegion.India
                ? inventoryItem.LastPurchasedPrice
                : GetTaxExclusiveLastPurchasePrice(context, inventoryItem);
        }

        /// <summary>
        /// Falls back to the raw last purchase price when the item has no buy tax code or the code
        /// is not among the context's tax codes.
        /// </summary>
        private static decimal GetTaxExclusiveLastPurchasePrice(Tree<IBusinessOperation> context, IInventoryItemProjection inventoryItem)
        {
            decimal unitAmount = inventoryItem.LastPurchasedPrice;
            if (!inventoryItem.BuyTaxCodeId.HasValue)
            {
                return unitAmount;
            }

            int taxCodeId = inventoryItem.BuyTaxCodeId.GetValueOrDefault();
            IDictionary<int, ITaxCodeProjection> taxCodes = context.GetTaxCodes();
            if (!taxCodes.ContainsKey(taxCodeId))
            {
                return unitAmount;
            }

            // The whole tax code dictionary is handed to the tax code along with the price, so it
            // can resolve any codes it refers to.
            return taxCodes[taxCodeId].GetTaxExclusiveAmount(taxCodes, unitAmount, decimal.One);
        }

        /// <summary>
        /// The single place where transactions are built: it fills a new item from the arguments
        /// and adds one CreateInventoryTransactionBusinessOperation for it to the context per call.
        /// Callers that need InventoryPoolId set it on the returned object after this call.
        /// </summary>
        private ISAPIInventoryTransaction CreateInventoryTransaction(
            Tree<IBusinessOperation> context,
            ISAPIInventoryPool pool,
            int itemId,
            int? assetAccountId,
            int? cogsAccountId,
            InventoryEntryType entryType,
            InventoryTransactionTypes transactionType,
            DateTime transactionDate,
            decimal quantity,
            decimal unitAmount)
        {
            var saleTransaction = this.GetNewItem<ISAPIInventoryTransaction>();
            saleTransaction.TransactionInventoryPool = pool;
            saleTransaction.InventoryTransactionType = transactionType;
            saleTransaction.EntryType = entryType;
            saleTransaction.TransactionDate = transactionDate;
            // Quantity is stored as a double, so the decimal amount is converted here.
            saleTransaction.Quantity = (double)quantity;
            saleTransaction.UnitAmount = unitAmount;
            saleTransaction.ItemId = itemId;
            saleTransaction.AssetAccountId = assetAccountId;
            saleTransaction.CostOfSalesAccountId = cogsAccountId;

            context.AddChild(new CreateInventoryTransactionBusinessOperation(saleTransaction));
            return saleTransaction;
        }

        /// <summary>
        /// Creates Inventory transaction for Purchase event.
        /// </summary>
        /// <param name="transactionDate"> Transaction date. </param>
        /// <param name="businessEvent"> Event that triggered the transaction. </param>
        /// <param name="quantity"> Quantity being transacted.  A Positive value = New Purchase, Negative Value = Purchase Bill Line Reversal. </param>
        /// <param name="assetAccountId"> Assoicated Asset Account. </param>
        /// <param name="itemId"> The transacted item. </param>
        /// <param name="locationId"> Location of the transaction. </param>
        public IEnumerable<ISAPIInventoryTransaction> CreatePurchaseEventTransaction(
            Tree<IBusinessOperation> context,
            IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList,
            DateTime transactionDate,
            ISAPIPurchaseEvent businessEvent,
            decimal quantity,
            decimal unitAmount,
            decimal totalAmount,
            int assetAccountId,
            int? costOfGoodSoldAccountId,
            int itemId,
            int locationId)
        {
            // The public entry fixes the transaction type to Purchase; the private overload takes
            // the type as a parameter.
            return this.CreatePurchaseEventTransaction(
                context,
                inventoryTransactionList,
                InventoryTransactionTypes.Purchase,
                transactionDate,
                businessEvent,
                quantity,
                unitAmount,
                totalAmount,
                assetAccountId,
                costOfGoodSoldAccountId,
                itemId,
                locationId);
        }

        /// <summary>
        /// A negative quantity reverses stock using the pools named by the given transactions, and
        /// a positive one opens a known-cost pool at unitAmount. Zero quantity only adjusts cost,
        /// through a revalue pool.
        /// </summary>
        private IEnumerable<ISAPIInventoryTransaction> CreatePurchaseEventTransaction(
            Tree<IBusinessOperation> context,
            IEnumerable<ISAPIInventoryTransaction> inventoryTransactionList,
            InventoryTransactionTypes transactionType,
            DateTime transactionDate,
            IAggregateRoot businessEvent,
            decimal quantity,
            decimal unitAmount,
            decimal totalAmount,
            int assetAccountId,
            int? costOfGoodSoldAccountId,
            int itemId,
            int locationId)
        {
            if (quantity < 0)
            {
                var poolIds = inventoryTransactionList.Select(transaction => transaction.InventoryPoolId);
                List<ISAPIInventoryPool> pools = new InventoryPoolService().GetOpenInventoryPoolsById(context, poolIds).ToList();
                // The quantity is negated because the decrement method counts units taken out as
                // positive: a reversal of -5 consumes 5.
                return this.CreateTransactionToDecrementKnownCostPoolOrCreateNegativeInventory(
                    context,
                    businessEvent,
                    itemId,
                    locationId,
                    assetAccountId,
                    costOfGoodSoldAccountId,
                    pools,
                    transactionType,
                    transactionDate,
                    -quantity,
                    null);
            }
            else if (quantity > 0)
            {
                var transactions = new List<ISAPIInventoryTransaction>();
                // The new pool and its transaction both carry the purchase's unit amount, so a
                // purchase of 5 at 8 records 5 units at 8 each.
                ISAPIInventoryPool pool = new InventoryPoolService().CreateKnownCostPool(context, itemId, locationId, quantity, unitAmount);
                ISAPIInventoryTransaction tiTransaction = this.CreateInventoryTransaction(
                    context,
                    pool,
                    itemId,
                    assetAccountId,
                    costOfGoodSoldAccountId,
                    InventoryEntryType.Credit,
                    transactionType,
                    transactionDate,
                    quantity,
                    unitAmount);
                transactions.Add(tiTransaction);

                return transactions;
            }

            var inventoryTransactions = new List<ISAPIInventoryTransaction>();

            // If quantity is zero then we are purely modifying the total cost of the line.  In this instance, we will only add transaction if adjustment
            // is non zero, as we don't want to create blank inventory transactions
            if (totalAmount != 0M)
            {
                inventoryTransactions.Add(
                    this.CreateTransactionForRevalueOfPool(
                        context,
                        transactionType,
                        transactionDate,
                        businessEvent,
                        totalAmount,
                        assetAccountId,
                        costOfGoodSoldAccountId,
                        itemId,
                        locationId));
            }

            return inventoryTransactions;
        }

        /// <summary>
        /// The adjustment is recorded with zero quantity and the whole adjustment as the unit
        /// amount, so the transaction changes value without moving units.
        /// </summary>
        private ISAPIInventoryTransaction CreateTransactionForRevalueOfPool(Tree<IBusinessOperation> context, InventoryTransactionTypes transactionType, DateTime transactionDate, IAggregateRoot businessEvent, decimal adjustmentAmount, int? assetAccountId, int? costOfGoodSoldAccountId, int itemId, int locationId)
        {
            ISAPIInventoryPool pool = new InventoryPoolService().CreateRevaluePool(context, adjustmentAmount, itemId, locationId);
            return this.CreateInventoryTransaction(context, pool, itemId, assetAccountId, costOfGoodSoldAccountId, InventoryEntryType.Credit, transactionType, transactionDate, 0M, adjustmentAmount);
        }

        /// <summary>
        /// This method takes inventory transactions for a Purchase event with negative quantity (e.g. negative purchase or minus a purchase quantity) and then finds a pool (i.e. the same inventoried
        /// item from the targeted purchase transaction) It then offsets the transactions by negative inventory pools.
        /// </summary>
        /// <param name="context">Context for Huxley processing </param>
        /// <param name="transactionDate">Date of the new inventory transactions</param>
        /// <param name="accoutingEvent">Event on which we are action (e.g.  A negative purchase</param>
        /// <param name="inventoryTransactions">Set of inventory transactions that we will offset</param>
        public IEnumerable<ISAPIInventoryTransaction> OffsetPurchaseEventWithNegativeSale(Tree<IBusinessOperation> context, DateTime transactionDate, IAggregateRoot accoutingEvent, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {
            // Each open known-cost transaction is offset on its own, and the results are appended
            // in input order.
            var transactions = new List<ISAPIInventoryTransaction>();
            IList<ISAPIInventoryTransaction> transactionsToCheckAgainstOpenPool = inventoryTransactions.ToListWithCheck();
            // This filter throws if any input transaction lacks its pool, even one that would not
            // otherwise match.
            IEnumerable<ISAPIInventoryTransaction> knownCostPoolTransToOffset = GetOpenKnownCostInventoryTransactions(context, transactionsToCheckAgainstOpenPool);
            foreach (ISAPIInventoryTransaction knownCost in knownCostPoolTransToOffset)
            {
                if (knownCost.TransactionInventoryPool == null)
                {
                    throw new HuxleyApplicationException(ExceptionCodes.JalviBexBusinessLayerNull, "TransactionInventoryPool must be populated on InventoryTransaction");
                }

                // The on-hand average cost is the price at which units leave the known-cost pool
                // during the offset.
                decimal averageOnHand = GetOnHandAverageCostForInventoriedItemId(context, knownCost.ItemId);

                // Candidate negative pools are limited to those the input transactions point at,
                // and are fetched again for every known-cost transaction.
                IEnumerable<ISAPIInventoryPool> negativePools = GetOpenNegativePools(context, transactionsToCheckAgainstOpenPool);
                var knownCostPool = knownCost.TransactionInventoryPool;
                InventoryTransactionTypes transactionType = knownCost.InventoryTransactionType;
                var assetAccountId = knownCost.AssetAccountId;
                var cogsAccountId = knownCost.CostOfSalesAccountId;
                IEnumerable<ISAPIInventoryTransaction> createTransForOffsetOfPool = this.CreateTransactionsToOffsetKnownCostPoolWithNegativePools(
                    context,
                    accoutingEvent,
                    assetAccountId,
                    cogsAccountId,
                    negativePools,
                    knownCostPool,
                    transactionType,
                    transactionDate,
                    averageOnHand,
                    null);

                transactions.AddRange(createTransForOffsetOfPool);
            }

            return transactions;
        }

        /// <summary>
        /// Keeps only transactions whose pool is open and of the known-cost type.
        /// </summary>
        protected static IEnumerable<ISAPIInventoryTransaction> GetOpenKnownCostInventoryTransactions(Tree<IBusinessOperation> context, IEnumerable<ISAPIInventoryTransaction> transactions)
        {
            return GetInventoryTransactionByOpenPoolType(context, transactions, InventoryPoolType.KnownCost);
        }

        /// <summary>
        /// Requires every transaction to carry TransactionInventoryPool and throws
        /// HuxleyApplicationException otherwise. The filter reads the pool objects on the
        /// transactions themselves, not their ids.
        /// </summary>
        protected static IEnumerable<ISAPIInventoryTransaction> GetInventoryTransactionByOpenPoolType(Tree<IBusinessOperation> context, IEnumerable<ISAPIInventoryTransaction> transactions, InventoryPoolType poolType)
        {
            var result = new List<ISAPIInventoryTransaction>();
            foreach (ISAPIInventoryTransaction transaction in transactions)
            {
                if (transaction.TransactionInventoryPool == null)
                {
                    throw new HuxleyApplicationException(ExceptionCodes.JalviBexBusinessLayerNull, "TransactionInventoryPool must be populated on InventoryTransaction");
                }

                ISAPIInventoryPool pool = transaction.TransactionInventoryPool;
                if (!pool.IsClosed && pool.PoolType == poolType)
                {
                    result.Add(transaction);
                }
            }

            return result;
        }

        /// <summary>
        /// Negative-inventory counterpart of the known-cost filter, but it returns pools rather
        /// than transactions.
        /// </summary>
        protected static IEnumerable<ISAPIInventoryPool> GetOpenNegativePools(Tree<IBusinessOperation> context, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
        {
            return GetOpenPoolsByType(context, inventoryTransactions, InventoryPoolType.NegativeInventory);
        }

        /// <summary>
        /// Unlike the transaction filter above, this matches by InventoryPoolId. It keeps those
        /// open pools of the type, as returned by the service, whose id appears among the
        /// transactions.
        /// </summary>
        protected static IEnumerable<ISAPIInventoryPool> GetOpenPoolsByType(Tree<IBusinessOperation> context, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions, InventoryPoolType poolType)
        {
            // A set makes the membership test below cheap and ignores duplicate ids.
            var inventoryPoolIds = inventoryTransactions.Select(transaction => transaction.InventoryPoolId).ToSet();

            // ToList evaluates the query once, so callers iterate a fixed list.
            return new InventoryPoolService().GetOpenInventoryPoolsByType(context, poolType).Where(pool => inventoryPoolIds.Contains(pool.Id)).ToList();
        }
        /// <summary>
        /// Moves quantity out of the known-cost pool and into open negative pools, producing one
        /// debit transaction per negative pool used. A known pool with zero or negative quantity
        /// produces nothing. Negative pools are sought first in the given list and then in the
        /// context, with poolCost passed through.
        /// </summary>
        private IEnumerable<ISAPIInventoryTransaction> CreateTransactionsToOffsetKnownCostPoolWithNegativePools(
            Tree<IBusinessOperation> context,
            IAggregateRoot accoutingEvent,
            int? assetAccountId,
            int? cogsAccountId,
            IEnumerable<ISAPIInventoryPool> inventoryPools,
            ISAPIInventoryPool knownPool,
            InventoryTransactionTypes transactionType,
            DateTime transactionDate,
            decimal averageCost,
            decimal? poolCost)
        {
            var transactions = new List<ISAPIInventoryTransaction>();
            IList<ISAPIInventoryPool> inventoryPoolList = inventoryPools.ToListWithCheck();
            if ((decimal)knownPool.Quantity > 0M)
            {
                decimal quantityRemaining = (decimal)knownPool.Quantity;
                do
                {
                    var negativePool = new InventoryPoolService().GetFirstNegativeOpenPool(inventoryPoolList, knownPool.ItemId, knownPool.LocationId, poolCost)
                                       ?? new InventoryPoolService().GetFirstNegativeOpenPool(context, knownPool.ItemId, knownPool.LocationId, poolCost);

                    // The negative pool's quantity is negated to compare it with the positive
                    // remainder. The amount reversed is the smaller of the two, or the whole
                    // remainder when no pool is found; a known pool of 10 against a pool at -4
                    // reverses 4.
                    var quantityToReverse = negativePool == null || (decimal)-negativePool.Quantity > quantityRemaining ? quantityRemaining : (decimal)-negativePool.Quantity;
                    // The remainder is recomputed from the known pool's quantity as read now, not
                    // from the previous remainder. With that quantity at 10, the remainder after
                    // reversing 4 is 6. With no negative pool and the quantity unchanged, the
                    // remainder becomes zero and the loop stops.
                    quantityRemaining = (decimal)knownPool.Quantity - quantityToReverse;
                    // When no negative pool is found, the pass adds no transaction.
                    if (negativePool != null)
                    {
                        ISAPIInventoryTransaction transaction = this.CreateTransactionsOffsetKnownCostPoolWithNegativePool(
                            context,
                            knownPool,
                            negativePool,
                            assetAccountId,
                            cogsAccountId,
                            transactionType,
                            transactionDate,
                            averageCost,
                            quantityToReverse);
                        transactions.Add(transaction);
                    }
                }
                while (quantityRemaining > decimal.Zero);
            }

            return transactions;
        }

        /// <summary>
        /// Moves quantity units between the pools and records only the value difference. The known
        /// pool is decremented at averageCost and the negative pool by the negated quantity, and
        /// one debit with zero quantity carries the difference as its unit amount.
        /// </summary>
        private ISAPIInventoryTransaction CreateTransactionsOffsetKnownCostPoolWithNegativePool(
            Tree<IBusinessOperation> context,
            ISAPIInventoryPool knownPool,
            ISAPIInventoryPool negativePool,
            int? assetAccountId,
            int? cogsAccountId,
            InventoryTransactionTypes transactionType,
            DateTime transactionDate,
            decimal averageCost,
            decimal quantity)
        {
            new InventoryPoolService().DecrementAverageCostPool(
                context,
                knownPool,
                quantity,
                averageCost);

            // The quantity is negated to match the sign used for negative pools.
            ISAPIInventoryPool receivePool = new InventoryPoolService().DecrementReceiveOrNegativePool(
                context,
                negativePool,
                -quantity);

            // The difference is the quantity times the gap between the pool's actual cost and the
            // average. 4 units at an actual cost of 12.50 against an average of 10 give 10.00, and
            // an actual cost below the average gives a negative amount.
            decimal costDifference = quantity * (receivePool.ActualCost - averageCost);

            // The difference is rounded to two places before it is stored as the unit amount.
            ISAPIInventoryTransaction receiveTransaction = this.CreateInventoryTransaction(
                context,
                receivePool,
                receivePool.ItemId,
                assetAccountId,
                cogsAccountId,
                InventoryEntryType.Debit,
                transactionType,
                transactionDate,
                0M,
                costDifference.Round(2));

            // The pool id is taken from the pool returned by the decrement, so the transaction can
            // be matched to it by id later.
            receiveTransaction.InventoryPoolId = receivePool.Id;
            return receiveTransaction;
        }
    }
}
