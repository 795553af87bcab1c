/*
 * Pairs PaySuperannuationEventValidationOperationContainer with the payroll type
 * IPaySuperannuationEvent through ObjectBinder and adds no members, so the base supplies
 * everything here.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class PaySuperannuationEventValidationBinder : ObjectBinder<PaySuperannuationEventValidationOperationContainer, IPaySuperannuationEvent>
    {
    }
}
