using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Winds a deleted event's sequence back when the event's id is the last number it issued.
    /// </summary>
    public class AssignLastEventIdIfEqualsLastBusinessOperation<T> : IBusinessOperation
    {
        public AssignLastEventIdIfEqualsLastBusinessOperation(T instance, IdentifierSequenceEventType eventType, string eventId)
        {
            Instance = instance;
            EventType = eventType;
            EventId = eventId;
        }

        public T Instance { get; }

        public IdentifierSequenceEventType EventType { get; }

        public string EventId { get; }
    }
}
