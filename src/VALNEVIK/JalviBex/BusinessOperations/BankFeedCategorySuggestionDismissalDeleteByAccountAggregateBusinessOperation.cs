using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the dismissed bank feed category suggestions of the given accounts.
    /// </summary>
    public class BankFeedCategorySuggestionDismissalDeleteByAccountAggregateBusinessOperation : IBusinessOperation
    {
        public BankFeedCategorySuggestionDismissalDeleteByAccountAggregateBusinessOperation(int[] accountIds)
        {
            AccountIds = accountIds;
        }

        public int[] AccountIds { get; }
    }
}
