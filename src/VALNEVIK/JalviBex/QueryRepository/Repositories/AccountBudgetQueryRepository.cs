using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class AccountBudgetQueryRepository
    {
        /// <summary>
        /// Whether any budget of the account has a non-zero amount.
        /// </summary>
        public bool IsAccountHasAnyAmount(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<IAccountBudget>().Any(a => a.AccountId == accountId && a.Amount != 0);
        }
    }
}
