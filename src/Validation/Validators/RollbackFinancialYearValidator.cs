/*
 * Validates a rollback financial year container as an aggregate with no children, so the aggregate
 * step returns only the container's own bound operations. DefaultBinder provides a new
 * RollbackFinancialYearValidationBinder each time it is read.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class RollbackFinancialYearValidator : AggregateValidator<IRollbackFinancialYearContainer>
    {
        /// <summary>
        /// No constructor is declared, so the implicit public parameterless one applies.
        /// </summary>
        protected override IObjectBinder<IRollbackFinancialYearContainer> DefaultBinder
        {
            get { return new RollbackFinancialYearValidationBinder(); }
        }

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="entity"> The rollback financial year container.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, IRollbackFinancialYearContainer entity)
        {
            // The result is copied into a List to satisfy the IList return type. No other binders
            // add operations, so this list is the complete result.
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, entity).ToList();
            return boundValidationOperations;
        }
    }
}
