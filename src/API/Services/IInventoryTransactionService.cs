using System.Collections.Generic;
using VALNEVIK.Huxley.Core.Exceptions;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Services.Buying;
using VALNEVIK.Huxley.API.Services.Inventory;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Manages all effects to the inventory and adjustment registers for the item associated with the inventory transaction entity. 
	/// <see cref="ISAPIInventoryTransaction"/>, <see cref="ISAPIItem"/>, <see cref="ISAPIInventoryPool"/>
	/// </summary>
	public interface IInventoryTransactionService : IBusinessObjectService<ISAPIInventoryTransaction>
    {
		/// <summary>
		/// Builds the inventory transactions for selling quantity units of the item. Existing
		/// inventoryTransactions are passed in so the new ones can take them into account. Location
		/// and the asset and COGS accounts are nullable, so the implementation must tolerate their
		/// absence.
		/// </summary>
		IEnumerable<ISAPIInventoryTransaction> CreateSellItemTransaction(Tree<IBusinessOperation> context, ISAPISaleEvent businessEvent, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions, System.DateTime transactionDate, int itemId, int? locationId, int? assetAccountId, int? cogsAccountId, decimal quantity);
    }
}
