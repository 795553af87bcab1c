using VALNEVIK.Huxley.API.Core.Exceptions;
using VALNEVIK.Huxley.API.Services.Buying;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Manages the item for an item that is not yet associated with a card.
	/// </summary>
	public interface IItemService : IBusinessObjectService<ISAPIItem>
    {
        /// <summary>
        /// Updates the associated pools with the additional average costed purchases and adjustments 
        /// that are yet to become invoiced. 
        /// </summary>
        /// <remarks>
        /// Only adjustment associated with pool are updated, as outstanding purchases retain their 
        /// links to the inventory pool, and are updated individually through <see cref="UpdateAverageCostForOutstandingPurchasesAndAdjustments"/>.
        /// </remarks>
        void UpdateAverageCostForOutstandingPurchasesAndAdjustments(Tree<IBusinessOperation> context, int itemId, decimal unitCount, decimal unitCost);

		/// <summary>
		/// Retrieves the last cost incurred from a purchase or adjustment event.  This calculation uses a
		/// complete history of those events to find the total value of those costs. 
		/// </summary>
		decimal GetLastCostForItem(Tree<IBusinessOperation> context, int itemId);
       
        /// <summary>
        /// Gets the average stock cost of on-hand purchases and adjustments for the supplied item, in terms 
        /// of the unit the item was PURCHASED in.
        /// </summary>
        /// <remarks>
        /// This method is used when calculating transfer amounts between registers when the original register item has been purchased, in order to 
        /// calculate the transferred costs.
        /// </remarks>
        decimal GetOnHandAverageCostForPurchasesAndAdjustments(Tree<IBusinessOperation> context, int itemId);

		/// <summary>
		/// Same as <see cref="GetLastCostForItem"/> but the result if divided by base unit count - instead of selling unit count - to get the cost in base unit.
		/// </summary>
		decimal GetLastOrStandardCostForItem(Tree<IBusinessOperation> context, int itemId);
        
        /// <summary>
        /// Gets the remaining on-hand quantity of inventory for the supplied item, going back as far as the last 
        /// bill in the system.
        /// </summary>
        /// <remarks>
        /// This method is typically used when transferring items between registers, as item's quantities on hand need to 
        /// be calculated at that time to find out whether qty can be transferred.
        /// </remarks>
        decimal GetOnHandQuantityForPurchasesAndAdjustments(Tree<IBusinessOperation> context, int itemId);
    }
}
