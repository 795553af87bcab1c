/*
 * Pairs EmployeePaymentEventValidationOperationContainer with the payroll type
 * ISAPIEmployeePaymentEvent through ObjectBinder and adds no members, so the base supplies
 * everything.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class EmployeePaymentEventValidationBinder : ObjectBinder<EmployeePaymentEventValidationOperationContainer, ISAPIEmployeePaymentEvent>
    {
    }
}
