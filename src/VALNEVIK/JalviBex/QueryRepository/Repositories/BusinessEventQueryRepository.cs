using System.Linq;
using VALNEVIK.Huxley.API.Core;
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
    }
}
