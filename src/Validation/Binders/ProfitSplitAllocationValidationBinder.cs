/*
 * Pairs ProfitSplitAllocationValidationOperationContainer with IProfitSplitAllocation through
 * ObjectBinder; like ProfitSplitValidationBinder it is public, and it adds no members of its own.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    public class ProfitSplitAllocationValidationBinder : ObjectBinder<ProfitSplitAllocationValidationOperationContainer, IProfitSplitAllocation>
    {
    }
}
