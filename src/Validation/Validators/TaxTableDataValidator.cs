/*
 * Validates pay run parameters through the object validator base, which gets a new
 * TaxTableValidationBinder on each read of its default binder.
 */
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    public class TaxTableDataValidator : ObjectValidator<IPayRunParameters>
    {
        protected override IObjectBinder<IPayRunParameters> DefaultBinder
        {
            get { return new TaxTableValidationBinder(); }
        }
    }
}
