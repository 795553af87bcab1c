using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Core.Validation;
using System;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Business object service for journal transactions, adding a query for reconciliation history.
	/// </summary>
	public interface IJournalTransactionService : IBusinessObjectService<IJournalTransaction>
    {
		/// <summary>
		/// Gets the date on which an account was last reconciled, for a date before the current reconciliation date
		/// </summary>
		/// <param name="accountId">The account to get the last reconciliation date for</param>
		/// <param name="currentReconciledDate">The current reconciliation date being reconciled</param>
		DateTime? GetPreviousReconciledDate(Tree<IBusinessOperation> context, int accountId, DateTime currentReconciledDate);
	}
}
