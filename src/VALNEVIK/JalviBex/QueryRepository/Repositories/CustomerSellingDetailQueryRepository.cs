/*
 * Tells whether any customer selling detail record names the given account through its AccountId,
 * in the execution context's company file.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class CustomerSellingDetailQueryRepository
    {
        public bool HasAccountLinkedCustomerSellingDetail(IExecutionContext executionContext, int accountId)
        {
            return executionContext.CompanyFile.Query<ICustomerSellingDetail>().Any(a => a.AccountId == accountId);
        }
    }
}
