/*
 * Validates one pay superannuation event line through ObjectValidator, with DefaultBinder
 * returning a new PaySuperannuationEventLineValidationBinder on each read.
 * PaySuperannuationEventValidator applies the same binder type to every line of an event.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    internal class PaySuperannuationEventLineValidator : ObjectValidator<IPaySuperannuationEventLine>
    {
        #region Overrides of ObjectValidator<IPaySuperannuationEventLine>
        
        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IPaySuperannuationEventLine> DefaultBinder
        {
            get { return new PaySuperannuationEventLineValidationBinder(); }
        }

        #endregion
    }
}
