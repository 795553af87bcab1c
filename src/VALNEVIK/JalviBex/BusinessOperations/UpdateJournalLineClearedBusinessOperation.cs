using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Sets the cleared (reconciled) flag of journal lines.
    /// </summary>
    public class UpdateJournalLineClearedBusinessOperation : IBusinessOperation
    {
        public UpdateJournalLineClearedBusinessOperation(bool cleared, int[] journalLineIds)
        {
            Cleared = cleared;
            JournalLineIds = journalLineIds;
        }

        public bool Cleared { get; }

        public int[] JournalLineIds { get; }
    }
}
