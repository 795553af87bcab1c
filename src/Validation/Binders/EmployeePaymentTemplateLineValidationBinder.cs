/*
 * Pairs EmployeePaymentTemplateLineValidationOperationContainer with IEmployeePaymentTemplateLine
 * through ObjectBinder; the empty body leaves every behaviour to that base class.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class EmployeePaymentTemplateLineValidationBinder : ObjectBinder<EmployeePaymentTemplateLineValidationOperationContainer, IEmployeePaymentTemplateLine > { }
}
