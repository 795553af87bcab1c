/*
 * Validates a start-new-financial-year container as a plain ObjectValidator, so no child objects
 * are bound beyond what the base class does with the container. The only override is
 * DefaultBinder, which returns a new StartNewFinancialYearValidationBinder on each read. The
 * constructor does no work.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.QueryRepository.QueryObjects;
using VALNEVIK.Huxley.API.ApplicationServices.Container;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class StartNewFinancialYearValidator : ObjectValidator<IStartNewFinancialYearContainer>
    {
        #region Overrides of ObjectValidator<IStartNewFinancialYearContainer>
        
        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IStartNewFinancialYearContainer> DefaultBinder
        {
            get { return new StartNewFinancialYearValidationBinder(); }
        }
        
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StartNewFinancialYearValidator"/> class.
        /// </summary>
        public StartNewFinancialYearValidator()
        {
        }

        #endregion
    }

}
