using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class ProfitSplitAllocationQueryRepository
    {
        /// <summary>
        /// Whether a profit-split allocation uses one of the accounts as its current or retained
        /// earnings account.
        /// </summary>
        public bool AreThereAnyProfitSplitAllocationForAccounts(IExecutionContext executionContext, List<int> accountIds)
        {
            return executionContext.CompanyFile.Query<IProfitSplitAllocation>()
                .Any(a => (a.CurrentEarningsAccountRecordId.HasValue && accountIds.Contains(a.CurrentEarningsAccountRecordId.Value))
                    || (a.RetainedEarningsAccountRecordId.HasValue && accountIds.Contains(a.RetainedEarningsAccountRecordId.Value)));
        }
    }
}
