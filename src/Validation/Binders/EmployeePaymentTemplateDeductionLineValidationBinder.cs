/*
 * Pairs EmployeePaymentTemplateDeductionLineValidationOperationContainer with
 * IEmployeePaymentTemplateDeductionLine through ObjectBinder; the empty body means every behaviour
 * is inherited from that base class.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class EmployeePaymentTemplateDeductionLineValidationBinder : ObjectBinder<EmployeePaymentTemplateDeductionLineValidationOperationContainer, IEmployeePaymentTemplateDeductionLine> { }
}
