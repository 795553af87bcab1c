using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class ItemQueryRepository
    {
        /// <summary>
        /// Whether an item uses the account as its asset, cost-of-sales, expense or income account.
        /// </summary>
        public bool AreThereAnyItemsForAccount(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<IItemProjection>()
                .Any(a => a.AssetAccountId == accountId || a.CostOfSalesAccountId == accountId
                    || a.ExpenseAccountId == accountId || a.IncomeAccountId == accountId);
        }
    }
}
