/*
 * Tells whether any job budget row is tied to the given account, whatever amount the row holds.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class JobBudgetsQueryRepository
    {
        public bool HasAccountLinkedJobBudget(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<IJobBudget>().Any(a => a.AccountId == accountId);
        }
    }
}
