using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.Core.Exceptions;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations.MasterVoucher;
using VALNEVIK.Huxley.API.Services.Costing;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.DBAccess;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Manages the <see cref="IJobCache"/> entity.  This class is responsible for updating jobs when transactions are made via job enabled accounts 
	/// for P&L accounts or asset (inventory) accounts.  
	/// 
	/// This service is also responsible for routing the event that we are dealing with, through to the inventory services.  
	///  The inventory costs for a period are also stored in these entities. 
	/// </summary>
	public interface IJobCacheService
    {
        /// <summary>
        /// Adds to the caches for the P&L accounts, including navigation, where required.  In addition, the job's <see cref="IJob.InventoryAtCostPosted"/> value, is updated with 
        /// any P&L account costs to goods that have been delivered to a job before invoicing have occurred.  This routine will also look for caches
        /// concerning the Asset Inventory (for that job), and update them as appropriate. 
        /// </summary>
        void AddToCache(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, decimal amount, bool is13Period);
    }
}
