using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class BusinessEventQueryRepository
    {
        /// <summary>
        /// Whether an event other than <paramref name="recordId"/> on the account already has the event id.
        /// </summary>
        public bool AnyEventsNotForThisRecordId(IExecutionContext executionContext, int recordId, int accountId, string eventId)
        {
            return executionContext.CompanyFile.Query<ISAPIBaseTransferEvent>()
                .Any(a => a.Id != recordId && a.AccountId.GetValueOrDefault() == accountId && a.EventId == eventId);
        }

        /// <summary>Whether an event paid from the account already uses the transaction number as its event id.</summary>
        public bool HasDuplicatedTransactionNumber(IExecutionContext executionContext, int accountId, string transactionNumber)
        {
            return executionContext.CompanyFile.Query<ISAPIBaseTransferEvent>()
                .Any(a => a.AccountId == accountId && a.EventId == transactionNumber);
        }

        /// <summary>
        /// Whether an event of one of the given types uses the account, on the event or on a line.
        /// </summary>
        public bool DoesEventOrEventLineLinkedAccount(IExecutionContext executionContext, int accountId, List<BusinessEventOfType> businessEventTypes)
        {
            return executionContext.CompanyFile.Query<IBusinessEventProjection>()
                .Where(a => businessEventTypes.Contains(a.BusinessEventType))
                .Any(a => a.AccountId == accountId || a.EventLines.Any(l => l.AccountId == accountId));
        }

        public bool DoesEventExist(IExecutionContext executionContext, int businessEventId)
        {
            return executionContext.CompanyFile.Query<IBusinessEventBase>().Any(a => a.Id == businessEventId);
        }

        /// <summary>Whether any event is connected to the event.</summary>
        public bool HasConnectedEvents(IExecutionContext executionContext, int businessEventId)
        {
            return executionContext.CompanyFile.Query<IBusinessEventBase>().Any(a => a.ConnectedBusinessEventId == businessEventId);
        }

        /// <summary>Whether any event reverses the event.</summary>
        public bool HasReversalsApplied(IExecutionContext executionContext, int businessEventId)
        {
            return executionContext.CompanyFile.Query<IBusinessEventBase>().Any(a => a.ReversalBusinessEventId == businessEventId);
        }

        public bool IsBusinessEventOfType(IExecutionContext executionContext, int businessEventId, BusinessEventOfType businessEventType)
        {
            return executionContext.CompanyFile.Query<IBusinessEventBase>()
                .Any(a => a.Id == businessEventId && a.BusinessEventType == businessEventType);
        }
    }
}
