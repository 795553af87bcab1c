/*
 * Records one posted amount against a job's register for a given account, year and month, by
 * adding a cost, expense or income update operation to the operation tree according to the
 * account's type. The same update is then queued for the parent job, then its parent, until a job
 * with no parent is reached.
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
    public class JobRegisterService : IJobRegisterService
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

        public void AddToRegister(Tree<IBusinessOperation> context, IJobProjection job, IAccountProjection account, int year, int month, decimal amount, bool is13Period)
        {
            if (account == null) throw new ArgumentException("You must provide an account to update the Job registers");
            // Accounts of any other type leave the register untouched and also stop the walk to
            // parent jobs, unlike the cache service, which still recurses.
            if (!_costAccountTypes.Contains(account.AccountType) && !_incomeAccountTypes.Contains(account.AccountType) && !_expenseAccountTypes.Contains(account.AccountType)) return;

            // The 13-period flag routes the whole amount: true puts 300 into opening balance with
            // 0 year-to-date, false does the reverse.
            var ytdAmount = is13Period ? 0.0m : amount;
            var openingBalanceAmount = is13Period ? amount : 0.0m;

            if (_costAccountTypes.Contains(account.AccountType))
            {
                context.AddChild(new JobRegisterUpdateCostBusinessOperation(job.Id, account.Id, year, month, ytdAmount, openingBalanceAmount));
            }
            else if (_expenseAccountTypes.Contains(account.AccountType))
            {
                context.AddChild(new JobRegisterUpdateExpenseBusinessOperation(job.Id, account.Id, year, month, ytdAmount, openingBalanceAmount));
            }
            else if (_incomeAccountTypes.Contains(account.AccountType))
            {
                context.AddChild(new JobRegisterUpdateIncomeBusinessOperation(job.Id, account.Id, year, month, ytdAmount, openingBalanceAmount));
            }

            if (!job.ParentJobId.HasValue) return;

            // The parent is looked up by id in the context's jobs and gets the unchanged amount,
            // account, year and month.
            var parentJob = context.GetJobs()[job.ParentJobId.Value];
            AddToRegister(context, parentJob, account, year, month, amount, is13Period);
        }
    }
}
