using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the lines of the given business events.
    /// </summary>
    public class DeleteBusinessEventLineByBusinessEventIdsBusinessOperation : IBusinessOperation
    {
        public DeleteBusinessEventLineByBusinessEventIdsBusinessOperation(int[] businessEventIds)
        {
            BusinessEventIds = businessEventIds;
        }

        public int[] BusinessEventIds { get; }
    }
}
