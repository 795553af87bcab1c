/*
 * Registers a lazy flag from BusinessEventQueryRepository.AnyEventsNotForThisRecordId. It is
 * evaluated on first read with the transfer event's record id, account id and event id, all
 * captured at construction.
 */
using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class IsDuplicateEventIdInitializationOperation<TEntity> : DatabasePromiseInitializationOperation<BusinessEventQueryRepository, bool>
	{
        public int EventRecordId { get; private set; }
        public int AccountId { get; private set; }
        public string EventId { get; private set; }

        public IsDuplicateEventIdInitializationOperation(TEntity entity, Func<string> keyFactory) : base(keyFactory)
		{
            var businessEvent = entity as ISAPIBaseTransferEvent;
		    // An entity that is not a transfer event is still accepted, and the three values stay
		    // at their defaults of zero, zero and null.
		    if (businessEvent == null)
		    {
                return;
		    }
            EventRecordId = businessEvent.Id;
            // A missing account id becomes zero before it reaches the query.
            AccountId = businessEvent.AccountId.GetValueOrDefault();
		    EventId = businessEvent.EventId;
		}

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AnyEventsNotForThisRecordId(context.GetExecutionContext(), EventRecordId,
                                                          AccountId, EventId);
        }
	}
}
