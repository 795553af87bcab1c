/*
 * Reads and updates per-item inventory figures held in the inventory-item projections on the
 * business-operation tree. Each method looks the item up by id in context.GetInventoryItems(). For
 * an item missing from that dictionary, the getters return 0 and the update does nothing. The
 * update changes the shared projection in place, so later getter calls on the same context see the
 * new quantity and value. It also queues an UpdateInventoriedItemBusinessOperation child to carry
 * the same deltas onward.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.CustomFields.Projections;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Tax;
using VALNEVIK.Huxley.API.Messages;
using VALNEVIK.Huxley.API.Messages.Queries.Item;
using VALNEVIK.Huxley.API.Notifications;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.QueryRepository.Queries;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using System.Collections.Generic;
using System.Linq.Expressions;
using VALNEVIK.JalviBex.PayrollEngine.Utility;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
  public class ItemService : BusinessObjectService<ISAPIItem>, IItemService
  {
    public void UpdateAverageCostForOutstandingPurchasesAndAdjustments(Tree<IBusinessOperation> context, int itemId, decimal unitCount, decimal unitCost)
    {
      decimal qty = unitCount;
      IDictionary<int, IInventoryItemProjection> inventoryItems = context.GetInventoryItems();
      if (!inventoryItems.ContainsKey(itemId))
        return;

      // A zero count is priced as one unit, so a cost-only adjustment still adds value: count 0
      // and cost 12.50 add 12.50 to value, while quantity grows by 0.
      if (qty == 0.0M) qty = 1.0M;

      // The value is rounded to two decimals before it is stored; e.g. 3 × 1.3333 = 3.9999 becomes
      // 4.00.
      decimal totalValue = RoundingUtility.Round(qty * unitCost, 2);

      var inventoryItem = inventoryItems[itemId];
      // Quantity grows by the raw unitCount rather than qty, so the substitute unit above affects
      // only the value.
      inventoryItem.QuantityOnHandForPurchasesAndAdjustments += unitCount;
      inventoryItem.CurrentValueOnHandForPurchasesAndAdjustments += totalValue;
      // The child operation receives the same deltas just applied to the projection: the raw count
      // and the rounded value.
      context.AddChild(new UpdateInventoriedItemBusinessOperation(inventoryItem.Id, itemId, unitCount, totalValue));
    }

    /// <summary>
    /// Average cost is the running value divided by the running quantity; e.g. a value of 100 over
    /// a quantity of 8 gives 12.5.
    /// </summary>
    public decimal GetOnHandAverageCostForPurchasesAndAdjustments(Tree<IBusinessOperation> context, int itemId)
    {
      IDictionary<int, IInventoryItemProjection> inventoryItems = context.GetInventoryItems();

      return (inventoryItems.ContainsKey(itemId))
        ? (inventoryItems[itemId].CurrentValueOnHandForPurchasesAndAdjustments / inventoryItems[itemId].QuantityOnHandForPurchasesAndAdjustments)
        : 0M;
    }

    public decimal GetOnHandQuantityForPurchasesAndAdjustments(Tree<IBusinessOperation> context, int itemId)
    {
      IDictionary<int, IInventoryItemProjection> inventoryItems = context.GetInventoryItems();

      return (inventoryItems.ContainsKey(itemId))
        ? inventoryItems[itemId].QuantityOnHandForPurchasesAndAdjustments
        : 0M;
    }

    public decimal GetLastCostForItem(Tree<IBusinessOperation> context, int itemId)
    {
      IDictionary<int, IInventoryItemProjection> inventoryItems = context.GetInventoryItems();

      return (inventoryItems.ContainsKey(itemId))
        ? inventoryItems[itemId].LastPurchasedPrice
        : 0M;
    }

    /// <summary>
    /// A last purchase price of exactly zero counts as no price, so the standard cost is returned
    /// instead.
    /// </summary>
    public decimal GetLastOrStandardCostForItem(Tree<IBusinessOperation> context, int itemId)
    {
      IDictionary<int, IInventoryItemProjection> inventoryItems = context.GetInventoryItems();

      return (inventoryItems.ContainsKey(itemId))
        ? (inventoryItems[itemId].LastPurchasedPrice == 0.0M) ? inventoryItems[itemId].StandardCost : inventoryItems[itemId].LastPurchasedPrice
        : 0M;
    }
  }
}
