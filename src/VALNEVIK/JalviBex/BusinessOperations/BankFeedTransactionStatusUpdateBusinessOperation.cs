/*
 * Carries one status to set on several bank-feed transactions at once, as an immutable message.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Services.BankFeeds;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sets the status of bank-feed transactions.
    /// </summary>
    public class BankFeedTransactionStatusUpdateBusinessOperation : IBusinessOperation
    {
        public BankFeedTransactionStatusUpdateBusinessOperation(int[] bankFeedTransactionIds, FeedTransactionStatus status)
        {
            BankFeedTransactionIds = bankFeedTransactionIds;
            Status = status;
        }

        /// <summary>
        /// Every id here receives the same Status, and the array reference is stored as passed.
        /// </summary>
        public int[] BankFeedTransactionIds { get; }

        public FeedTransactionStatus Status { get; }
    }
}
