/*
 * Pairs PayRunLeaveInAdvanceValidationOperationContainer with the IPayRunLeaveInAdvance data
 * transfer type through ObjectBinder; the empty body inherits all behaviour from the base.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.DTO;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class PayRunLeaveInAdvanceValidationBinder : ObjectBinder<PayRunLeaveInAdvanceValidationOperationContainer, IPayRunLeaveInAdvance > { }
}
