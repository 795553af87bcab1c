using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the event properties with the given ids.
    /// </summary>
    public class DeleteEventPropertyByIdsOperation : IBusinessOperation
    {
        public DeleteEventPropertyByIdsOperation(int[] eventPropertyIds)
        {
            EventPropertyIds = eventPropertyIds;
        }

        public int[] EventPropertyIds { get; }
    }
}
