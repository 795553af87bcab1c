/*
 * Finds, creates and adjusts inventory pool records that live in the operation context's pool
 * collection, where each pool is matched by item, location, pool type and unit cost. Lookups
 * filter that collection and leave out closed pools, except the lookup by id. Creation and
 * decrement methods set a pool's quantity, which is stored as a double and compared as a decimal,
 * and close the pool when the quantity reaches zero. Most of them then ask ItemService to
 * recalculate the item's average cost, and cost queries are passed straight through to
 * ItemService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.Security.Authorisation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class InventoryPoolService : BusinessObjectService<ISAPIInventoryPool>, IInventoryPoolService
    {
    #region Service Methods
        public IEnumerable<ISAPIInventoryPool> GetOpenInventoryPoolsById(Tree<IBusinessOperation> context, IEnumerable<int> ids)
        {
            // Duplicate ids collapse into the set, and an empty set returns early without reading
            // the context's pools.
            var filter = ids.ToSet();
            if (filter.IsEmpty())
                return Enumerable.Empty<ISAPIInventoryPool>();
            // ToList runs the filter once, so later changes to the context's pools do not alter
            // the returned sequence.
            return context.GetInventoryPools().Values
                .Where(pool => filter.Contains(pool.Id) && !pool.IsClosed)
                .ToList();
        }
        public IEnumerable<ISAPIInventoryPool> GetOpenInventoryPoolsByType(Tree<IBusinessOperation> context, InventoryPoolType poolType)
        {
            return context.GetInventoryPools().Values
                .Where(pool => pool.PoolType == poolType && !pool.IsClosed)
                .ToList();
        }
        public ISAPIInventoryPool GetInventoryPoolById(Tree<IBusinessOperation> context, int poolId)
        {
            // Closed pools are not excluded here, and null is returned when no pool has the id.
            return context.GetInventoryPools().Values.FirstOrDefault(pool => pool.Id == poolId);
        }
        public void RecalculateAverageCostForItem(Tree<IBusinessOperation> context, int itemId, decimal unitCount, decimal unitCost)
        {
            var itemService = new ItemService();
            itemService.UpdateAverageCostForOutstandingPurchasesAndAdjustments(context, itemId, unitCount, unitCost);
        }
        private static ILocationProjection GetDefaultLocation(Tree<IBusinessOperation> context)
        {
            var locationService = new LocationService();
            return locationService.GetDefaultLocation(context);
        }
        /// <summary>
        /// Searches only at the default location; a null cost matches a pool of any cost, as
        /// FindFirstOpenPool does.
        /// </summary>
        public ISAPIInventoryPool GetFirstAvailableOpenPool(Tree<IBusinessOperation> context, decimal? openPoolCost, int itemId)
        {
            var defaultLocation = GetDefaultLocation(context);

            return GetFirstAverageCostPool(context, itemId, defaultLocation.Id, openPoolCost);
        }
        public ISAPIInventoryPool GetFirstAverageCostPool(Tree<IBusinessOperation> context, int itemId, int locationId, decimal? poolCost)
        {
            var pools = context.GetInventoryPools().Values;
            return FindFirstOpenPool(pools, itemId, locationId, InventoryPoolType.AverageCost, poolCost);
        }
        public ISAPIInventoryPool GetFirstAverageCostPoolFromList(IEnumerable<ISAPIInventoryPool> inventoryPools, int itemId, int locationId, decimal? poolCost)
        {
            return FindFirstOpenPool(inventoryPools, itemId, locationId, InventoryPoolType.AverageCost, poolCost);
        }
        /// <summary>
        /// Returns the first pool in enumeration order that passes every filter, or null if none
        /// does.
        /// </summary>
        private static ISAPIInventoryPool FindFirstOpenPool(
            IEnumerable<ISAPIInventoryPool> pools, int itemId, int locationId, InventoryPoolType poolType, decimal? poolCost)
        {
            return pools
                .Where(pool => pool.ItemId == itemId)
                .Where(pool => pool.LocationId == locationId)
                .Where(pool => pool.PoolType == poolType)
                .Where(pool => poolCost.HasValue ? pool.ActualCost == poolCost.Value : !poolCost.HasValue)
                .Where(pool => (decimal)pool.Quantity != 0.0M)
                .Where(pool => !pool.IsClosed)
                .FirstOrDefault();
        }
        public ISAPIInventoryPool GetFirstNegativeOpenPool(IEnumerable<ISAPIInventoryPool> inventoryPools, int itemId, int locationId, decimal? openPoolCost)
        {
            return FindFirstOpenPool(inventoryPools, itemId, locationId, InventoryPoolType.Negative, openPoolCost);
        }
        public ISAPIInventoryPool GetFirstNegativeOpenPool(Tree<IBusinessOperation> context, int itemId, int locationId, decimal? openPoolCost)
        {
            var pools = context.GetInventoryPools().Values;
            return FindFirstOpenPool(pools, itemId, locationId, InventoryPoolType.Negative, openPoolCost);
        }
        public ISAPIInventoryPool CreateKnownCostPool(Tree<IBusinessOperation> context, int itemId, int locationId, decimal quantity, decimal unitCost)
        {
            // The average-cost recalculation below is fed the new pool's quantity and unit cost,
            // so both steps see the same figures.
            var newInventoryPool = CreateAverageCostInventoryPool(context, itemId, locationId, quantity, unitCost);
            this.RecalculateAverageCostForItem(context, itemId, quantity, unitCost);
            return newInventoryPool;
        }
        public ISAPIInventoryPool CreateRevaluePool(Tree<IBusinessOperation> context, decimal costAdjustment, int itemId, int locationId)
        {
            // Quantity zero makes CreateInventoryPool mark this pool closed at once, while the
            // recalculation still receives the cost adjustment as its unit cost.
            return this.CreateKnownCostPool(context, itemId, locationId, 0.0M, costAdjustment);
        }
        [RequiredFeature(ProductFeature.INVENTORY_ENGINE)]
        public ISAPIInventoryPool CreateNegativeInventoryPool(Tree<IBusinessOperation> context, int itemId, int locationId, decimal unitCost, decimal quantity)
        {
            // The quantity is negated, so a request for 5 units yields a pool holding -5; unitCost
            // comes before quantity in this signature, unlike CreateKnownCostPool.
            return CreateInventoryPool(itemId, locationId, InventoryPoolType.Negative, -quantity, unitCost);
        }
        private static ISAPIInventoryPool CreateAverageCostInventoryPool(Tree<IBusinessOperation> context, int itemId, int locationId, decimal quantity, decimal unitCost)
        {
            return CreateInventoryPool(itemId, locationId, InventoryPoolType.AverageCost, quantity, unitCost);
        }
        private static ISAPIInventoryPool CreateInventoryPool(int itemId, int locationId, InventoryPoolType poolType, decimal quantity, decimal actualCost)
        {
            // Id 0 with IsNew true marks a pool not yet stored, the same rule Map applies when it
            // derives IsNew from Id == 0.
            dynamic inventoryPool = (JalviBexDynamicType<ISAPIInventoryPool>.NewInstance());
            inventoryPool.ActualCost = actualCost;
            inventoryPool.ChangeCtr = null;
            inventoryPool.Id = 0;
            inventoryPool.IsClosed = false;
            inventoryPool.IsNew = true;
            inventoryPool.ItemId = itemId;
            inventoryPool.LocationId = locationId;
            inventoryPool.PoolType = poolType;
            inventoryPool.Quantity = (double)quantity;
            // This later assignment replaces the false set above, so a pool created with zero
            // quantity starts closed.
            inventoryPool.IsClosed = quantity == 0.0M;
            return inventoryPool;
        }
        public static ISAPIInventoryPool Map(IInventoryPoolProjection pool)
        {
            // A null projection maps to null rather than to an empty pool.
            if (pool == null)
            {
                return null;
            }

            dynamic inventoryPool = JalviBexDynamicType<ISAPIInventoryPool>.NewInstance();
            inventoryPool.ActualCost = pool.ActualCost;
            inventoryPool.ChangeCtr = pool.ChangeCtr;
            inventoryPool.Id = pool.Id;
            inventoryPool.IsClosed = pool.IsClosed;
            inventoryPool.IsNew = pool.Id == 0;
            inventoryPool.ItemId = pool.ItemId;
            inventoryPool.LocationId = pool.LocationId;
            inventoryPool.PoolType = pool.PoolType;
            inventoryPool.Quantity = (double)pool.Quantity;
            return inventoryPool;
        }
        public ISAPIInventoryPool DecrementAverageCostPool(Tree<IBusinessOperation> context, int itemId, decimal quantity)
        {
            // Same as the location overload, using the default location's id.
            var defaultLocation = GetDefaultLocation(context);
            return this.DecrementAverageCostPool(context, itemId, defaultLocation.Id, quantity);
        }
        public ISAPIInventoryPool DecrementAverageCostPool(Tree<IBusinessOperation> context, int itemId, int locationId, decimal quantity)
        {
            // A null cost accepts an open average-cost pool of any cost.
            var inventoryPool = this.GetFirstAverageCostPool(context, itemId, locationId, poolCost: null);
            if (inventoryPool == null)
            {
                // With no open average-cost pool to draw from, the whole quantity goes into a new
                // negative pool priced at the item's last cost: decrementing 3 gives a Negative
                // pool holding -3.
                decimal lastCost = GetLastCostForItem(context, itemId);
                inventoryPool = this.CreateNegativeInventoryPool(context, itemId, locationId, lastCost, quantity);
            }
            else
            {
                // The subtraction is done in decimal and stored back as a double: 10 - 4 leaves 6,
                // and 4 - 4 leaves 0, which closes the pool. A result below zero leaves the pool
                // open.
                inventoryPool.Quantity = (double)((decimal)inventoryPool.Quantity - quantity);
                if ((decimal)inventoryPool.Quantity == 0.0000M)
                {
                    inventoryPool.Quantity = 0;
                    inventoryPool.IsClosed = true;
                }
            }

            // Runs on both branches, with the quantity negated and a unit cost of zero.
            this.RecalculateAverageCostForItem(context, itemId, -quantity, 0M);
            return inventoryPool;
        }
        /// <summary>
        /// The caller picks the pool and supplies the cost passed to the recalculation, so no
        /// lookup or negative-pool fallback happens here.
        /// </summary>
        public ISAPIInventoryPool DecrementAverageCostPool(Tree<IBusinessOperation> context, ISAPIInventoryPool pool, decimal quantity, decimal averageCost)
        {
            pool.Quantity = (double)((decimal)pool.Quantity - quantity);
            if ((decimal)pool.Quantity == 0.0000M)
            {
                pool.Quantity = 0;
                pool.IsClosed = true;
            }

            this.RecalculateAverageCostForItem(context, pool.ItemId, -quantity, averageCost);
            return pool;
        }
        /// <summary>
        /// Unlike the DecrementAverageCostPool overloads, this one does not recalculate the item's
        /// average cost.
        /// </summary>
        public ISAPIInventoryPool DecrementReceiveOrNegativePool(Tree<IBusinessOperation> context, ISAPIInventoryPool pool, decimal quantity)
        {
            pool.Quantity = (double)((decimal)pool.Quantity - quantity);
            if ((decimal)pool.Quantity == 0.0000M)
            {
                pool.Quantity = 0;
                pool.IsClosed = true;
            }

            return pool;
        }
        public decimal GetOnHandAverageCostForInventoriedItemId(Tree<IBusinessOperation> context, int itemId)
        {
            var itemService = new ItemService();
            return itemService.GetOnHandAverageCostForPurchasesAndAdjustments(context, itemId);
        }
        public decimal GetLastOrStandardCostForItem(Tree<IBusinessOperation> context, int itemId)
        {
            var itemService = new ItemService();
            return itemService.GetLastOrStandardCostForItem(context, itemId);
        }
        private static decimal GetLastCostForItem(Tree<IBusinessOperation> context, int itemId)
        {
            var itemService = new ItemService();
            return itemService.GetLastCostForItem(context, itemId);
        }
        /// <summary>
        /// The variable named averageCost holds the on-hand quantity: a positive quantity selects
        /// the on-hand average cost, and zero or a negative quantity falls back to the last or
        /// standard cost.
        /// </summary>
        public decimal GetAverageOrLastKnownCostForItem(Tree<IBusinessOperation> context, int itemId)
        {
            var itemService = new ItemService();
            var averageCost = itemService.GetOnHandQuantityForPurchasesAndAdjustments(context, itemId);
            bool hasStock = averageCost > 0.0000M;
            return hasStock
                   ? this.GetOnHandAverageCostForInventoriedItemId(context, itemId)
                   : this.GetLastOrStandardCostForItem(context, itemId);
        }

        #endregion
    }
}
