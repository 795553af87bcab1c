using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the properties of the given business events.
    /// </summary>
    public class DeleteEventPropertyByBusinessEventIdsBusinessOperation : IBusinessOperation
    {
        public DeleteEventPropertyByBusinessEventIdsBusinessOperation(int[] businessEventIds)
        {
            BusinessEventIds = businessEventIds;
        }

        public int[] BusinessEventIds { get; }
    }
}
