using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class AccountBalancesQueryRepository
    {
        /// <summary>
        /// The account's current balance, or null when it has no balance record.
        /// </summary>
        public decimal? GetAccountBalance(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<ISAPIAccountBalance>()
                .Where(a => a.AccountId == accountId)
                .Select(a => (decimal?)a.CurrentBalance)
                .FirstOrDefault();
        }

        /// <summary>
        /// The account's current balance plus its foreign-currency balance, or null when it has no
        /// balance record.
        /// </summary>
        public decimal? GetSumOfBalanceAndBalanceForeign(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<ISAPIAccountBalance>()
                .Where(a => a.AccountId == accountId)
                .Select(a => (decimal?)(a.CurrentBalance + a.CurrentBalanceForeign))
                .FirstOrDefault();
        }
    }
}
