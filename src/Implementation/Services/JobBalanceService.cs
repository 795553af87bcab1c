/*
 * Records a change to a job's balance for one account by queuing a
 * JobBalanceUpdateBusinessOperation for the job and, recursively, for each ancestor reached
 * through ParentJobId. The call is ignored for a null job, a header job or an account type outside
 * the supported list.
 */
using VALNEVIK.JalviBex.API;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class JobBalanceService : IJobBalanceService
    {
        readonly IList<AccountType> _supportedAccountTypes = new List<AccountType>
        {
            AccountType.Asset,
            AccountType.Expense,
            AccountType.COS,
            AccountType.Income,
            AccountType.OtherExpense
        };

        public void AddToCurrentBalance(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, decimal amount)
        {
            // A null job returns before the account is checked, so a null account throws only when
            // a job is given.
            if (job == null)
            {
                return;
            }

            if (job.IsHeader)
            {
                return;
            }

            if (!IsAccountSupported(account))
            {
                return;
            }

            ProcessJobBalance(context, job, account, amount);
        }

        bool IsAccountSupported(IAccountProjection account)
        {
            if (account == null)
            {
                throw new ArgumentException("You must provide an account to update a job's balance");
            }
            return _supportedAccountTypes.Contains(account.AccountType);
        }

        /// <summary>
        /// Only the starting job is screened for IsHeader; ancestors receive the same amount
        /// regardless. For example, job 7 under job 3, which has no parent, queues (7, account,
        /// amount) and then (3, account, amount).
        /// </summary>
        static void ProcessJobBalance(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, decimal amount)
        {
            context.AddChild(new JobBalanceUpdateBusinessOperation(job.Id, account.Id, amount));

            if (!job.ParentJobId.HasValue)
            {
                return;
            }

            var jobs = context.GetJobs();
            var headerJob = jobs[job.ParentJobId.Value];
            ProcessJobBalance(context, headerJob, account, amount);
        }
    }
}
