using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the dismissed bank-feed record suggestions of the given business events.
    /// </summary>
    public class DeleteBankFeedRecordSuggestionDismissalByBusinessEventIdsBusinessOperation : IBusinessOperation
    {
        public DeleteBankFeedRecordSuggestionDismissalByBusinessEventIdsBusinessOperation(int[] businessEventIds)
        {
            BusinessEventIds = businessEventIds;
        }

        public int[] BusinessEventIds { get; }
    }
}
