/*
 * Validates a tax transaction through one object binder; ValidatorMapping creates it for
 * ITaxTransaction.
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
    internal class TaxTransactionValidator: ObjectValidator<ITaxTransaction>
    {
        protected override IObjectBinder<ITaxTransaction> DefaultBinder
        {
            // Each read of this property returns a new binder.
            get { return new TaxTransactionValidationBinder(); }
        }
    }
}
