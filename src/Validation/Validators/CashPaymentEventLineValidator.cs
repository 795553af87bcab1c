using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Validates a single cash payment line on its own, using the rules gathered by the line
    /// binder; tax transactions on the line are not bound here.
    /// </summary>
    internal class CashPaymentEventLineValidator : ObjectValidator<ISAPICashPaymentEventLineBase>
    {
        #region Overrides of ObjectValidator<ISAPICashPaymentEventLineBase>
        
        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ISAPICashPaymentEventLineBase> DefaultBinder
        {
            // A new binder is built on every read, so no binder state is shared between
            // validations.
            get { return new CashPaymentEventLineValidationBinder(); }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CashPaymentEventLineValidator"/> class.
        /// </summary>
        public CashPaymentEventLineValidator()
        {
        }        
        #endregion        
    }
}
