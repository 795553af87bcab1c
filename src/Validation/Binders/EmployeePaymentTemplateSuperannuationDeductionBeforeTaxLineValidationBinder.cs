/*
 * Pairs EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidationOperationContainer
 * with IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine through ObjectBinder; the
 * empty body means all of its behaviour is inherited from that generic base class here.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Containers;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Binders
{
    internal class EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidationBinder : ObjectBinder<EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidationOperationContainer, IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine> { }
}
