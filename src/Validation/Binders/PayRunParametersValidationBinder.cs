/*
 * Pairs PayRunParametersValidationOperationContainer with the IPayRunParameters data transfer type
 * through ObjectBinder and adds no members of its own.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.DTO;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class PayRunParametersValidationBinder : ObjectBinder<PayRunParametersValidationOperationContainer, IPayRunParameters>
    {
    }
}
