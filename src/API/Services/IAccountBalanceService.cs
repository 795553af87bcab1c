using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// This service handles the management of part of the <see cref="IAccountBalance"/> entity itself.  This entity is 
	/// handled by the <see cref="IAccountFinancialService"/>
	/// </summary>
	public interface IAccountBalanceService : IBusinessObjectService<IAccountBalance>
    {
        /// <summary>
        /// Gets an account balance by its account id. 
        /// </summary>
        /// <param name="accountId">
        /// The account Id.
        /// </param>
        /// <returns>
        /// An account balance.
        /// </returns>
        IAccountBalance GetItemByAccountId(int accountId);
    }
}
