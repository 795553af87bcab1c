/*
 * Tells whether any bank-feed rule account record points at the given account in the execution
 * context's company file.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class BankFeedRuleAccountQueryRepository
    {
        public bool IsAccountReferencedByBankFeedRules(IExecutionContext executionContext, int accountId)
        {
            // BankFeedRuleAllocationQueryRepository has a method of the same name that checks rule
            // allocations instead of rule accounts.
            return executionContext.CompanyFile.Query<IBankFeedRuleAccount>().Any(a => a.AccountId == accountId);
        }
    }
}
