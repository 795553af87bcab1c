using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Validates a company default form with its own rules only; no child objects are bound.
    /// </summary>
    public class CompanyDefaultFormValidator : AggregateValidator<ICompanyDefaultForm>
    {
        #region Overrides of ObjectValidator<IObjectBinder<ICompanyDefaultForm>>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ICompanyDefaultForm> DefaultBinder
        {
            get { return new CompanyDefaultFormValidationBinder(); }
        }     
        #endregion

        /// <summary>
        /// Binds the aggregate validation operators.
        /// </summary>
        /// <param name="scopedDictionary"> The scoped dictionary.</param>
        /// <param name="companyDefaultForm"> The company default form.</param>
        /// <returns> </returns>
        protected override IList<IBoundValidationOperation> BindAggregateValidationOperations(IScopedDictionary scopedDictionary, ICompanyDefaultForm companyDefaultForm)
        {
            // Only the object rules are returned, so this behaves like a plain object validator.
            List<IBoundValidationOperation> boundValidationOperations = BindObjectValidationOperations(scopedDictionary, companyDefaultForm).ToList();
            return boundValidationOperations;
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CompanyDefaultFormValidator"/> class.
        /// </summary>
        public CompanyDefaultFormValidator()
        {
        }

        #endregion
    }
}
