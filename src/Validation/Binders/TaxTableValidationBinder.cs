/*
 * Binds the tax-table validation container to pay-run parameters through the base object binder.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.DTO;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
	class TaxTableValidationBinder : ObjectBinder<TaxTableValidationOperationContainer, IPayRunParameters>
	{
	}
}
