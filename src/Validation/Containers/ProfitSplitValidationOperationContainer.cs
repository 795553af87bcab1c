/*
 * Lists four object-level rules for a profit split. Each rule is given the whole
 * ProfitSplitAllocations collection rather than a single allocation, so every rule sees all
 * allocations together.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    public class ProfitSplitValidationOperationContainer : ValidationOperationContainer<IProfitSplit>
    {
        public override IEnumerable<IValidationOperation<IProfitSplit>> ValidationOperations
        {
            get
            {
                // No entry here passes a validation code, unlike the allocation container. The
                // trailing comma after the last entry is allowed in C# array initialisers.
                return new IValidationOperation<IProfitSplit>[]
                {
                    MakeObjectRule(new ProfitSplitAllocationsCannotBeEmptyRule(), _ => _.ProfitSplitAllocations),
                    MakeObjectRule(new ProfitSplitAllocationsPercentageSumTo100Rule(), _ => _.ProfitSplitAllocations),
                    MakeObjectRule(new ProfitSplitUniqueAccountsWithinAllocationRule(), _ => _.ProfitSplitAllocations),
                    MakeObjectRule(new ProfitSplitCurrentAccountWithOpeningBalanceRule(), _ => _.ProfitSplitAllocations),
                };
            }
        }
    }
}
