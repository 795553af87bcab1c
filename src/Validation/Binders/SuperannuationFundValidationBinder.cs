/*
 * Pairs SuperannuationFundValidationOperationContainer with the payroll type ISuperannuationFund
 * through ObjectBinder and adds no members, so the base supplies everything.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class SuperannuationFundValidationBinder : ObjectBinder<SuperannuationFundValidationOperationContainer, ISuperannuationFund>
    {
    }
}
