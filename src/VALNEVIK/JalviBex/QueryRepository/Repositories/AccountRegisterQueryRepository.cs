/*
 * Totals an account's register rows, adding each row's activity and adjustment, from the company
 * file of the execution context. A second method returns the same total under another name.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class AccountRegisterQueryRepository
    {
        /// <summary>
        /// The total of every register value (activity and adjustments) of the account.
        /// </summary>
        public decimal GetRegisterTotalByAccountId(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<IAccountRegister>()
                .Where(a => a.AccountId == accountId)
                .Sum(a => a.Activity + a.Adjustment);
        }

        /// <summary>
        /// This method only calls GetRegisterTotalByAccountId, so both names give the same figure,
        /// and a change to one changes both.
        /// </summary>
        public decimal GetActivityAndAdjustmentTotalValueByAccountId(IExecutionContext executionContext, int accountId)
        {
            return GetRegisterTotalByAccountId(executionContext, accountId);
        }
    }
}
