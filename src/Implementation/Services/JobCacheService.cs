/*
 * Turns one posted amount on a job into a job-cache update operation, chosen by the account's
 * type, and adds it as a child of the given operation tree. It then repeats the same step for the
 * parent job, and so on up the chain, so every ancestor job gets the same amount. Nothing is
 * written here directly; the queued operations carry the job id and the split amount.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class JobCacheService : IJobCacheService
    {
        private readonly List<AccountType> _costAccountTypes = new List<AccountType>
        {
            AccountType.CostOfSales
        };

        private readonly List<AccountType> _expenseAccountTypes = new List<AccountType>
        {
            AccountType.Expense, 
            AccountType.OtherExpense
        };

        private readonly List<AccountType> _incomeAccountTypes = new List<AccountType>
        {
            AccountType.Income, 
            AccountType.OtherIncome
        };

        public void AddToCache(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, decimal amount, bool is13Period)
        {
            if (account == null) throw new ArgumentException("You must provide an account to add to the Job registers");

            // A 13th-period amount goes wholly to the opening balance and none to year-to-date:
            // with is13Period true, 500 gives ytd 0 and opening 500; otherwise ytd 500 and opening
            // 0.
            var ytdAmount = is13Period ? 0.0m : amount;
            var openingBalanceAmount = is13Period ? amount : 0.0m;

            if (_costAccountTypes.Contains(account.AccountType))
            {
                context.AddChild(new JobCacheUpdateCostBusinessOperation(job.Id, ytdAmount, openingBalanceAmount));
            }
            else if (_expenseAccountTypes.Contains(account.AccountType))
            {
                context.AddChild(new JobCacheUpdateExpenseBusinessOperation(job.Id, ytdAmount, openingBalanceAmount));
            }
            else if (_incomeAccountTypes.Contains(account.AccountType))
            {
                context.AddChild(new JobCacheUpdateIncomeBusinessOperation(job.Id, ytdAmount, openingBalanceAmount));
            }

            // An account of any other type adds no operation above, yet the walk up to the parent
            // still runs.
            if (!job.ParentJobId.HasValue) return;

            var parentJob = context.GetJobs()[job.ParentJobId.Value];
            AddToCache(context, parentJob, account, amount, is13Period);
        }
    }
}
