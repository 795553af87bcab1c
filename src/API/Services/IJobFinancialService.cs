using System;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Core.Exceptions;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// The JobFinancialService controls updates to job postings, and associated register, cache and relation object updates. 
	/// 
	/// The private methods controlling the job registers and the job cache objects are currently delegated to their own classes 
	/// as each class has become quite large.
	/// 
	/// </summary>
	public interface IJobFinancialService
    {
        /// <summary>
        /// Gets any Job registers and caches, and updates them depending on the account type.  In addition, we take into consideration any 
        /// job relation tiers, which will be updated recursively, should a parent/child relationship exist.
        /// 
        /// We also re-calculate cached inventory and P&L values, to ensure that we have persisted an accurate representation of the 
        /// job profit model, which is required for WIP reporting to be accurate. 
        /// </summary>
        /// <remarks>
        /// This method is responsible for maintaining any job registers and the job cache which is used as part of the 
        /// WIP calculation.  When transactions occurs, they are tagged with the job id.  If there is no job id, we 
        /// cannot make any updates to the register and cache objects.  
        /// 
        /// We refer to this process of 'making scheduled updates to the register and cache objects' as 'job postings'. 
        /// There may be many objects which are also be updated in this method. SeperateInventory for example, will 
        /// delegate to a service that will calculate the inventory transactions including dispatch, COGS and backorder 
        /// transaction values.  
        /// </remarks>
        void AddToCaches(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, DateTime transactionDate, decimal amount, bool is13Period);
    }
}
