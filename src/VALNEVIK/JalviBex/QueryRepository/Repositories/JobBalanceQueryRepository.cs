using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class JobBalanceQueryRepository
    {
        /// <summary>
        /// Whether a job holds a non-zero balance on the account.
        /// </summary>
        public bool HasAccountLinkedJobBalance(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<IJobBalance>().Any(a => a.AccountId == accountId && a.CurrentBalance != 0);
        }
    }
}
