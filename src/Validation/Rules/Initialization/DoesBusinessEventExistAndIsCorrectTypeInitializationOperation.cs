/*
 * Runs a deferred database check on whether the event's connected business event is of the same
 * type as the event itself. The constructor copies the connected id and the type from the event.
 * Promise later sends both to IsBusinessEventOfType and returns the boolean unchanged.
 */
using System;
using VALNEVIK.JalviBex.QueryRepository;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesBusinessEventExistAndIsCorrectTypeInitializationOperation : DatabasePromiseInitializationOperation<BusinessEventQueryRepository, bool>
    {
        public int ConnectedBusinessEventId { get; private set; }
        public BusinessEventOfType BusinessEventType { get; private set; }

        public DoesBusinessEventExistAndIsCorrectTypeInitializationOperation(IBusinessEventBase businessEvent, Func<string> keyFactory)
            : base(keyFactory)
        {
            // A null event leaves both properties at their defaults, 0 and the enum's default
            // value. Promise still runs the query with those values.
            if (businessEvent == null)
                return;

            // A missing connected id becomes 0, so an event with ConnectedBusinessEventId null is
            // checked as id 0.
            ConnectedBusinessEventId = businessEvent.ConnectedBusinessEventId.GetValueOrDefault();
            BusinessEventType = businessEvent.BusinessEventType;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            return  Repository.IsBusinessEventOfType(context.GetExecutionContext(), ConnectedBusinessEventId, BusinessEventType);
        }
    }
}
