/*
 * Tells whether any supplier buying detail in the company file uses the given account, scanning
 * those records through the execution context.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class SupplierBuyingDetailQueryRepository
    {
        public bool HasAccountLinkedSupplierBuyingDetail(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<ISupplierBuyingDetail>().Any(a => a.AccountId == accountId);
        }
    }
}
