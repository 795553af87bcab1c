/*
 * Requires the percentage-type allocations of a profit split to add up to exactly 100. The check
 * is skipped when the company type is None.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ProfitSplitAllocationsPercentageSumTo100Rule : ObjectRule<IProfitSplit>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.ProfitSplitAllocationsPercentageSumTo100;

        public override bool Evaluate(IScopedDictionary context, IProfitSplit profitSplit)
        {
            // Allocations can be configured for other entities
            if (profitSplit.CompanyType == ProfitSplitCompanyType.None)
            {
                return true;
            }

            // Allocations of other types are ignored and the comparison is exact. So 33.33 three
            // times sums to 99.99 and fails, and an empty list sums to 0 and fails.
            return 100M == profitSplit.ProfitSplitAllocations
                .Where(a => a.AllocationType == ProfitSplitAllocationType.Percentage)
                .Sum(a => a.AllocationValue);
        }
    }
}
