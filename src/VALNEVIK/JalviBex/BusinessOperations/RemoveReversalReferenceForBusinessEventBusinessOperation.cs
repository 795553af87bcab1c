using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Clears the reversal link of events of the given type that point at the given business events.
    /// </summary>
    public class RemoveReversalReferenceForBusinessEventBusinessOperation : IBusinessOperation
    {
        public RemoveReversalReferenceForBusinessEventBusinessOperation(BusinessEventOfType businessEventOfType, int[] businessEventIds)
        {
            BusinessEventOfType = businessEventOfType;
            BusinessEventIds = businessEventIds;
        }

        public BusinessEventOfType BusinessEventOfType { get; }

        public int[] BusinessEventIds { get; }
    }
}
