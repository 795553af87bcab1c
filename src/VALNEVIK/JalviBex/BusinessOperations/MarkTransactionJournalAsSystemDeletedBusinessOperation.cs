using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Marks a journal transaction as deleted by the system (it stays, reversed, in the books).
    /// </summary>
    public class MarkTransactionJournalAsSystemDeletedBusinessOperation : IBusinessOperation
    {
        public MarkTransactionJournalAsSystemDeletedBusinessOperation(int journalTransactionId)
        {
            JournalTransactionId = journalTransactionId;
        }

        public int JournalTransactionId { get; }
    }
}
