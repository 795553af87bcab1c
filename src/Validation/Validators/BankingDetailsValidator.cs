/*
 * Validates banking details through the object validator, with the rules coming entirely from the
 * binder supplied below.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class BankingDetailsValidator : ObjectValidator<IBankingDetails>
    {
        /// <summary>
        /// Each access creates a new binder instance.
        /// </summary>
        protected override IObjectBinder<IBankingDetails> DefaultBinder
	    {
		    get { return new BankingDetailsValidationOperationContainerValidationBinder(); }
	    }
    }
}
