/*
 * Requires that no account id appears twice across a profit split's allocations. Both the current
 * and the retained earnings account of each allocation are counted. Splits with company type None
 * pass.
 */
using BrightSword.SwissKnife;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ProfitSplitUniqueAccountsWithinAllocationRule : ObjectRule<IProfitSplit>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.ProfitSplitUniqueAccountsWithinAllocation;

        public override bool Evaluate(IScopedDictionary context, IProfitSplit profitSplit)
        {
            // Allocations can be configured for other entities
            if (profitSplit.CompanyType == ProfitSplitCompanyType.None)
            {
                return true;
            }

            // Ids are flattened in allocation order, two per allocation. For example, allocations
            // (10, 11) and (12, 10) give 10, 11, 12, 10, which repeats 10 and fails.
            var allocationAccountIds = profitSplit.ProfitSplitAllocations
                .SelectMany(GetAccountIds);

            return allocationAccountIds.AllUnique();
        }

        private IEnumerable<int> GetAccountIds(IProfitSplitAllocation profitSplitAllocation)
        {
            // Unset ids become 0. So a single allocation with both accounts unset, or two
            // allocations each with one unset, repeats 0 and fails.
            yield return profitSplitAllocation.CurrentEarningsAccountRecordId.GetValueOrDefault();
            yield return profitSplitAllocation.RetainedEarningsAccountRecordId.GetValueOrDefault();
        }
    }
}
