/*
 * Validates a pay-run filter through one object binder, with no child objects; ValidatorMapping
 * creates it for IPayRunFilter.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ValidationFramework.API.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validator;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    internal class PayRunFilterValidator : ObjectValidator<IPayRunFilter>
    {
        protected override IObjectBinder<IPayRunFilter> DefaultBinder
        {
            // Each read of this property returns a new binder.
            get { return new PayRunFilterValidationBinder(); }
        }
    }
}
