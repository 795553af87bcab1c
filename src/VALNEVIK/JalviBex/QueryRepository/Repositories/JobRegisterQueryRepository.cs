/*
 * Tells whether any job register row references the given account, reading the company file of the
 * execution context.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class JobRegisterQueryRepository
    {
        public bool AreThereAnyJobRegisterForAccount(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<IJobRegister>().Any(a => a.AccountId == accountId);
        }
    }
}
