using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Validates a single cash receipt line on its own; its tax transaction and components are
    /// bound only by the receipt event validator.
    /// </summary>
    public class CashReceiptEventLineValidator : ObjectValidator<ISAPICashReceiptEventLineBase>
    {
        #region Overrides of ObjectValidator<ISAPICashReceiptEventLineBase>
        
        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<ISAPICashReceiptEventLineBase> DefaultBinder
        {
            // A new binder is built on every read, so no binder state is shared between
            // validations.
            get { return new CashReceiptEventLineValidationBinder(); }
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CashReceiptEventLineValidator"/> class.
        /// </summary>
        public CashReceiptEventLineValidator()
        {
        }        
        #endregion        
    }
}
