/*
 * Registers a lazy flag that inverts BusinessEventQueryRepository.HasConnectedEvents. The flag is
 * true when the query finds none for the event's reversal business event id.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesOriginalBusinessEventHaveConnectedEventsInitializationOperation : DatabasePromiseInitializationOperation<BusinessEventQueryRepository, bool>
    {
        public int ReversalBusinessEventId { get; private set; }

        public DoesOriginalBusinessEventHaveConnectedEventsInitializationOperation(IBusinessEventBase businessEvent, Func<string> keyFactory)
            : base(keyFactory)
		{
            // A null event still builds the operation, and the id stays at zero; the query then
            // runs with id zero.
            if (businessEvent == null)
            {
                return;
            }
		    // A missing reversal id also becomes zero, so it is queried the same way as a null
		    // event.
		    ReversalBusinessEventId = businessEvent.ReversalBusinessEventId.GetValueOrDefault();
		}

        protected override bool Promise(IScopedDictionary context)
        {
            return !Repository.HasConnectedEvents(context.GetExecutionContext(), ReversalBusinessEventId);
        }
    }
}
