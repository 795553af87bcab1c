/*
 * Answers three questions on the company file's journal transactions: whether a business event has
 * one dated before a given date, whether any line posts to an account, and an account's latest
 * reconciled date before a given one.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class JournalTransactionQueryRepository
    {
        /// <summary>
        /// Only a transaction strictly earlier than date counts. One on the date itself leaves the
        /// result false.
        /// </summary>
        public bool HasJournalTransactionsBeforeDate(IExecutionContext executionContext, int businessEventId, DateTime date)
        {
            return executionContext.CompanyFile.Query<IJournalTransaction>()
                .Any(a => a.BusinessEventId == businessEventId && a.DateOccurred < date);
        }

        public bool AreThereAnyJournalTransactionsForAccount(IExecutionContext executionContext, int accountId)
        {
            // Every transaction's lines are scanned, whatever its business event, so one line on
            // the account anywhere makes the result true.
            return executionContext.CompanyFile.Query<IJournalTransaction>()
                .Any(a => a.JournalLines.Any(l => l.AccountId == accountId));
        }

        /// <summary>
        /// The latest date the account was reconciled to before <paramref name="currentReconciledDate"/>,
        /// read from its reconciled journal lines; null when there is none.
        /// </summary>
        public DateTime? GetPreviousReconciledDate(IExecutionContext executionContext, int accountId, DateTime currentReconciledDate)
        {
            // The comparison is strict, so lines reconciled on currentReconciledDate itself are
            // left out. With lines reconciled at two earlier dates and one at the current date,
            // the later of the two earlier dates is returned.
            return executionContext.CompanyFile.Query<IJournalTransaction>()
                .SelectMany(a => a.JournalLines)
                .Where(l => l.AccountId == accountId && l.ReconciledDate < currentReconciledDate)
                .Max(l => l.ReconciledDate);
        }
    }
}
