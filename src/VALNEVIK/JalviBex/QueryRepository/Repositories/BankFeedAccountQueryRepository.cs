/*
 * Tells whether any bank-feed account record is linked to the given account, read from the
 * execution context's company file.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class BankFeedAccountQueryRepository
    {
        public bool IsAccountReferencedByBankFeedAccounts(IExecutionContext executionContext, int accountId)
        {
            // The match is on AccountId alone, and the first match ends the check.
            return executionContext.CompanyFile.Query<IBankFeedAccount>().Any(a => a.AccountId == accountId);
        }
    }
}
