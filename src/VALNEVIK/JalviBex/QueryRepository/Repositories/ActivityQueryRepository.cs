using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class ActivityQueryRepository
    {
        /// <summary>
        /// Whether a time-billing activity posts to the account.
        /// </summary>
        public bool IsAccountReferenced(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<IActivity>().Any(a => a.AccountId == accountId);
        }
    }
}
