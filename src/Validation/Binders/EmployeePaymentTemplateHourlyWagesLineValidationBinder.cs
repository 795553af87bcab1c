/*
 * Pairs EmployeePaymentTemplateHourlyWagesLineValidationOperationContainer with
 * IEmployeePaymentTemplateHourlyWagesLine through ObjectBinder; the empty body means all of its
 * behaviour is inherited from that base class.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class EmployeePaymentTemplateHourlyWagesLineValidationBinder : ObjectBinder<EmployeePaymentTemplateHourlyWagesLineValidationOperationContainer, IEmployeePaymentTemplateHourlyWagesLine> { }
}
