namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.API.Services.BankFeeds;
    using VALNEVIK.Huxley.Utilities.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.JalviBex.BusinessLayer.API.Services;
    using VALNEVIK.JalviBex.BusinessOperations;

    /// <summary>
    /// Service for generic BankFeedTransaction.
    /// </summary>
    public class BankFeedTransactionService : BusinessObjectService<ISAPIBankFeedTransaction>, IBankFeedTransactionService
    {
        /// <summary>
        /// Updates the status of the given bank feed transaction.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="bankFeedTransactionId">
        /// The bank Feed Transaction Id.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        public void UpdateStatus(Tree<IBusinessOperation> context, int[] bankFeedTransactionId, FeedTransactionStatus status)
        {
            // The operation is only queued on the context. The status changes when the operation
            // tree runs.
            context.AddChild(new BankFeedTransactionStatusUpdateBusinessOperation(bankFeedTransactionId, status));
        }
    }
}
