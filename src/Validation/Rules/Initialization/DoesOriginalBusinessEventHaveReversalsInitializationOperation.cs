/*
 * Registers a lazy flag that is the negation of BusinessEventQueryRepository.HasReversalsApplied,
 * for the event's connected business event id.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesOriginalBusinessEventHaveReversalsInitializationOperation : DatabasePromiseInitializationOperation<BusinessEventQueryRepository, bool>
	{
        public int ConnectedBusinessEventId { get; private set; }

        public DoesOriginalBusinessEventHaveReversalsInitializationOperation(IBusinessEventBase businessEvent, Func<string> keyFactory)
            : base(keyFactory)
		{
		    // Nothing is thrown here: a null event builds an operation whose id stays zero.
		    if (businessEvent == null)
		    {
                return;
		    }
            // GetValueOrDefault turns a missing connected id into zero as well, so both cases
            // query the same id.
            ConnectedBusinessEventId = businessEvent.ConnectedBusinessEventId.GetValueOrDefault();
		}

        protected override bool Promise(IScopedDictionary context)
        {
            return !Repository.HasReversalsApplied(context.GetExecutionContext(), ConnectedBusinessEventId);
        }
	}
}
