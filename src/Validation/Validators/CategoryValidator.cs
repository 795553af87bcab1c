/*
 * Runs a category through the aggregate validator pipeline without adding any child objects. The
 * aggregate step returns only what BindObjectValidationOperations binds for the category itself.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class CategoryValidator : AggregateValidator<ISAPICategory>
    {
        #region Overrides of ObjectValidator<ISAPICategory>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ISAPICategory> DefaultBinder
        {
            // A new binder is created on each read, so no binder instance is shared between
            // validations.
            get { return new CategoryValidationBinder(); }
        }

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="category"> The category.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, ISAPICategory category)
        {
            // The result is copied into a List so it satisfies the IList return type, and nothing
            // else is appended.
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, category).ToList();
            return boundValidationOperations;
        }

        #endregion
    }
}
