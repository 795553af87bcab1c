using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Handles the balances associated with a <see cref="IJobBalance"/> entity.  
	/// 
	/// This class is not responsible for handling updates to profit/loss accounts. 
	/// 
	/// <see cref="IJobBalance"/>, <see cref="IJobProjection"/>
	/// </summary>
	public interface IJobBalanceService
    {
        /// <summary>
        /// Adds a single transaction to the <see cref="IJobBalance"/>.  
        /// 
        /// Callers to this method are currently doing so per <see cref="IJob"/> and <see cref="IAccount"/>. 
        /// </summary>
        /// <param name="context">
        /// The Business Operation Tree context.
        /// </param>
        /// <param name="job">
        /// The projection of the Job.
        /// </param>
        /// <param name="account">
        /// The projection of the Account.
        /// </param>
        /// <param name="amount">
        /// The amount.
        /// </param>
        void AddToCurrentBalance(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, decimal amount);
    }
}
