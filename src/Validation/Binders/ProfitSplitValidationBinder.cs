/*
 * Pairs ProfitSplitValidationOperationContainer with IProfitSplit through ObjectBinder and
 * declares no members, so every behaviour comes from the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    public class ProfitSplitValidationBinder : ObjectBinder<ProfitSplitValidationOperationContainer, IProfitSplit>
    {
    }
}
