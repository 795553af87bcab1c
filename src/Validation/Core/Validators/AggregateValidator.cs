/*
 * Runs aggregate-level validation in two steps that share one scoped dictionary. First a derived
 * class binds its validation operations to the context and aggregate. Then the inherited
 * ObjectValidator logic turns those bound operations into results.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Operations;

using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators
{
    public abstract class AggregateValidator<TAggregate> : ObjectValidator<TAggregate>, IAggregateValidator<TAggregate>
    {
        #region Implementation of IAggregateValidator<in TAggregate>

        public IEnumerable<VALNEVIK.Huxley.API.Core.Validation.IValidationResult> ValidateAggregate(IScopedDictionary context, TAggregate aggregate)
        {
            var boundOps = BindAggregateValidationOperations(context, aggregate);
            return GenerateResultsFromBoundValidationOperations(boundOps, context);
        }

        /// <summary>
        /// Derived validators supply the list, and it is handed unchanged to result generation.
        /// </summary>
        protected abstract IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, TAggregate aggregate);
        #endregion
    }
}
