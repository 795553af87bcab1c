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
	/// Manages all effects to the inventory, stock and transfer registers for the item associated with the pool entity. 
	/// <see cref="ISAPIInventoryPool"/>, <see cref="ISAPIItem"/>, 
	/// </summary>
	public interface IInventoryPoolService : IBusinessObjectService<ISAPIInventoryPool>
    {
        /// <summary>
        /// Gets the average cost of all inventoried item pools with on hand quantities over zero associated with the supplied inventoried item id.
        /// </summary>
        /// <param name="context">
        /// The Business Operation Tree context.
        /// </param>
        /// <param name="inventoriedItemId">
        /// The Id of the item to be costed.
        /// </param>
        /// <exception cref="ValidationException">
        /// Thrown through ItemService.ItemExists method. Also, bool false returned if item not found, from within this method,
        /// for backwards compatibility.
        /// </exception>
        /// <returns>
        /// The average cost.
        /// </returns>
        /// <remarks>
        /// This method will return the average cost of the pools associated with item that belong to the inventory, stock and transfer registers.
        /// It will convert the quantity to its base units by reversing the multiplier against the quantity (and, thus, correctly calculate
        /// the cost per the item's selling units). This function should be on the Pool Service.
        /// </remarks>
        decimal GetOnHandAverageCostForInventoriedItemId(Tree<IBusinessOperation> context, int inventoriedItemId);

        /// <summary>
        /// Gets the average or last known cost of the item, where the result is divided by base unit count 
        /// - instead of selling unit count - to get the cost in base unit.
        /// </summary>
        /// <param name="context">
        /// The Business Operation Tree context.
        /// </param>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <returns>
        /// The average cost of item in base unit.
        /// </returns>
        decimal GetAverageOrLastKnownCostForItem(Tree<IBusinessOperation> context, int itemId);

        /// <summary>
        /// Gets the last or standard cost of the item, where the result is divided by base unit count 
        /// - instead of selling unit count - to get the cost in base unit.
        /// </summary>
        /// <param name="context">
        /// The Business Operation Tree context.
        /// </param>
        /// <param name="itemId">
        /// The item Id.
        /// </param>
        /// <returns>
        /// The last or standard cost of item in base unit.
        /// </returns>
        decimal GetLastOrStandardCostForItem(Tree<IBusinessOperation> context, int itemId);
    }
}
