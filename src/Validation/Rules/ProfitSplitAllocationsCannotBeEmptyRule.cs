/*
 * Requires a profit split to have at least one allocation. A split whose company type is None
 * passes no matter how many allocations it has.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.Utilities.API;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ProfitSplitAllocationsCannotBeEmptyRule : ObjectRule<IProfitSplit>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.ProfitSplitAllocationsCannotBeEmpty;

        public override bool Evaluate(IScopedDictionary context, IProfitSplit profitSplit)
        {
            // Allocations can be configured for other entities
            if (profitSplit.CompanyType == ProfitSplitCompanyType.None)
            {
                return true;
            }

            // One allocation of any type is enough to pass.
            return profitSplit.ProfitSplitAllocations.Any();
        }
    }
}
