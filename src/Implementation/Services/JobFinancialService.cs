/*
 * Sends one transaction on a job to three services, which each add operations to the same context
 * tree: the per-month register, the job cache and the current balance. Each service is created on
 * first use and then reused for the life of this instance.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class JobFinancialService : IJobFinancialService
    {
        private IJobBalanceService _jobBalanceService;
        private IJobCacheService _jobCacheService;
        private IJobRegisterService _jobRegisterService;

        private IJobRegisterService JobRegisterService
        {
            get { return _jobRegisterService ?? (_jobRegisterService = new JobRegisterService()); }
        }

        private IJobCacheService JobCacheService
        {
            get { return _jobCacheService ?? (_jobCacheService = new JobCacheService()); }
        }

        private IJobBalanceService JobBalanceService
        {
            get { return _jobBalanceService ?? (_jobBalanceService = new JobBalanceService()); }
        }

        public void AddToCaches(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, System.DateTime transactionDate, decimal amount, bool is13Period)
        {
            // Only the year and month of the transaction date reach the register; the cache and
            // balance updates do not receive the date.
            JobRegisterService.AddToRegister(context, job, account, transactionDate.Year, transactionDate.Month, amount, is13Period);
            JobCacheService.AddToCache(context, job, account, amount, is13Period);
            JobBalanceService.AddToCurrentBalance(context, job, account, amount);
        }
    }
}
