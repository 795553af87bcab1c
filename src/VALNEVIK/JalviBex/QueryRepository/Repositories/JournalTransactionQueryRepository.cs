using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class JournalTransactionQueryRepository
    {
        public bool HasJournalTransactionsBeforeDate(IExecutionContext executionContext, int businessEventId, DateTime date)
        {
            return executionContext.CompanyFile.Query<IJournalTransaction>()
                .Any(a => a.BusinessEventId == businessEventId && a.DateOccurred < date);
        }

        public bool AreThereAnyJournalTransactionsForAccount(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<IJournalTransaction>().Any(a => a.AccountId == accountId);
        }
    }
}
