/*
 * Validates a single general accounting event line through ObjectValidator. Its only customisation
 * is DefaultBinder, which returns a new GeneralAccountingEventLineValidationBinder. The class is
 * internal, so only code in this assembly can reach it.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    internal class GeneralAccountingEventLineValidator : ObjectValidator<IGeneralAccountingEventLine>
    {
        #region Overrides of ObjectValidator<IGeneralAccountingEventLine>
        
        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IGeneralAccountingEventLine> DefaultBinder
        {
            get { return new GeneralAccountingEventLineValidationBinder(); }
        }

        #endregion
    }
}
