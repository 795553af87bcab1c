/*
 * Validates a single tax transaction component through one object binder, with no child objects;
 * ValidatorMapping creates it for ITaxTransactionComponent.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ValidationFramework.API.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validator;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    internal class TaxTransactionComponentValidator: ObjectValidator<ITaxTransactionComponent>
    {
        protected override IObjectBinder<ITaxTransactionComponent> DefaultBinder
        {
            // Each read of this property returns a new binder.
            get { return new TaxTransactionComponentValidationBinder(); }
        }
    }
}
