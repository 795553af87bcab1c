/*
 * Registers a lazy flag for one business event. It is true only when period locking is on, a lock
 * date is set, and the journal query reports transactions before that date. The preferences are
 * read at evaluation time, not at Initialize.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesEventHaveAnyJournalTransactionsBeforeDateInitializationOperation : DatabasePromiseInitializationOperation<JournalTransactionQueryRepository, bool>
	{
	    public int BusinessEventId { get; private set; }
        public DoesEventHaveAnyJournalTransactionsBeforeDateInitializationOperation(int businessEventId,
            Func<string> keyFactory) : base(keyFactory)
		{
            BusinessEventId = businessEventId;
		}

        protected override bool Promise(IScopedDictionary context)
        {
            var preferences = context.GetCompanyPreferences<Huxley.API.Projections.ICompanyPreferencesValidationProjection>();

            // Both early returns give false without touching the database.
            if (!preferences.LockPeriods)
                return false;

            if (!preferences.LockDate.HasValue)
                return false;

            // Date drops the time of day, so the query receives midnight at the start of the lock
            // day.
            return Repository.HasJournalTransactionsBeforeDate(context.GetExecutionContext(), BusinessEventId,
                                                               preferences.LockDate.Value.Date);
        }
	}
}
