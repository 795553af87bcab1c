using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class BankFeedJournalLineQueryRepository
    {
        /// <summary>
        /// The approvals (journal lines matched to bank-feed transactions) of the given bank-feed
        /// transactions.
        /// </summary>
        public IEnumerable<ISAPIBankFeedJournalLine> GetBankFeedJournalLinesByBankFeedTransactionIds(IExecutionContext executionContext, int[] bankFeedTransactionIds)
        {
            return executionContext.CompanyFile.Query<ISAPIBankFeedJournalLine>()
                .Where(a => bankFeedTransactionIds.Contains(a.BankFeedTransactionId))
                .ToList();
        }
    }
}
