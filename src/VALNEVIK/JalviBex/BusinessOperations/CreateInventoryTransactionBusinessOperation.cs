using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Saves a new inventory transaction (a movement of an item's stock).
    /// </summary>
    public class CreateInventoryTransactionBusinessOperation : IBusinessOperation
    {
        public CreateInventoryTransactionBusinessOperation(ISAPIInventoryTransaction inventoryTransaction)
        {
            InventoryTransaction = inventoryTransaction;
        }

        public ISAPIInventoryTransaction InventoryTransaction { get; }
    }
}
