/*
 * Validates a single profit split allocation through ObjectValidator, overriding only
 * DefaultBinder to return a new ProfitSplitAllocationValidationBinder. ProfitSplitValidator binds
 * each allocation of a profit split with this same binder type directly, not through this class.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class ProfitSplitAllocationValidator : ObjectValidator<IProfitSplitAllocation>
    {
        #region Overrides of ObjectValidator<IProfitSplitAllocation>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IProfitSplitAllocation> DefaultBinder
        {
            get { return new ProfitSplitAllocationValidationBinder(); }
        }
        #endregion       
    }
}
