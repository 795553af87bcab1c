using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.PayrollAU;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.DTO;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    /// <summary>
    /// Validates leave in advance settings on their own; the pay run parameters validator binds the
    /// same rules.
    /// </summary>
    internal class PayRunLeaveInAdvanceValidator : ObjectValidator<IPayRunLeaveInAdvance>
    {
        #region Overrides of ObjectValidator<IPayRunLeaveInAdvance>

        /// <summary>
        /// Gets the default binder.
        /// </summary>
        /// <value>The default binder.</value>
        protected override IObjectBinder<IPayRunLeaveInAdvance> DefaultBinder
        {
            get { return new PayRunLeaveInAdvanceValidationBinder(); }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PayRunLeaveInAdvanceValidator"/> class.
        /// </summary>
        public PayRunLeaveInAdvanceValidator()
        {
        }

        #endregion
    }
}
