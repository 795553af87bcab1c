using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Validates a profit split together with every allocation it holds.
    /// </summary>
    public class ProfitSplitValidator : AggregateValidator<IProfitSplit>
    {
        #region Overrides of ObjectValidator

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IProfitSplit> DefaultBinder
        {
            get { return new ProfitSplitValidationBinder(); }
        }
        /// <summary>
        /// Binds the aggregate validation operators for the profit split and its allocations.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="profitSplit"> The profit split object.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, IProfitSplit profitSplit)
        {
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, profitSplit).ToList();
            // Each allocation gets its own bound rules; no allocations means only split rules
            // apply.
            foreach (var profitSplitAllocation in profitSplit.ProfitSplitAllocations)
            {
                boundValidationOperations.AddRange(new ProfitSplitAllocationValidationBinder().BindObject(profitSplitAllocation));
            }
            return boundValidationOperations;
        }
        #endregion       
    }
}
