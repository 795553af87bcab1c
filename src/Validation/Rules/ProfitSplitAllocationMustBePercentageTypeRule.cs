/*
 * Accepts a profit split allocation type only when it is Percentage. Every other value of the
 * enumeration fails with the percentage-only error code, whatever the rest of the allocation
 * holds.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ProfitSplitAllocationMustBePercentageTypeRule : PropertyRule<ProfitSplitAllocationType>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.ProfitSplitAllocationTypePercentageOnlyError;

        public override bool Evaluate(IScopedDictionary context, ProfitSplitAllocationType allocationType)
        {
            return allocationType == ProfitSplitAllocationType.Percentage;
        }
    }
}
