/*
 * Tells whether any bank-feed rule allocation points at the given account in the execution
 * context's company file.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class BankFeedRuleAllocationQueryRepository
    {
        public bool IsAccountReferencedByBankFeedRules(IExecutionContext executionContext, int accountId)
        {
            // The same method name on BankFeedRuleAccountQueryRepository checks rule accounts
            // instead of allocations.
            return executionContext.CompanyFile.Query<IBankFeedRuleAllocation>().Any(a => a.AccountId == accountId);
        }
    }
}
