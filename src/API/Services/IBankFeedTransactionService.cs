using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.BankFeeds;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Defines operations for managing <see cref="ISAPIBankFeedTransaction"/> entity.
	/// </summary>
	public interface IBankFeedTransactionService : IBusinessObjectService<ISAPIBankFeedTransaction>
	{
		/// <summary>
		/// Updates a record with given status for the bank feed transaction with given Id.
		/// </summary>
		/// <param name="context">The business operation tree to use.</param>
		/// <param name="bankFeedTransactionId">Bank feed transaction id to update the status of.</param>
		/// <param name="status">The status to update to.</param>
        void UpdateStatus(Tree<IBusinessOperation> context, int[] bankFeedTransactionId, FeedTransactionStatus status);
	}
}
