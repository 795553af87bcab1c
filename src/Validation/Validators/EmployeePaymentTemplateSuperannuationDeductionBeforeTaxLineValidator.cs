/*
 * Validates a single before-tax superannuation deduction line of an employee payment template
 * through one object binder, with no child objects. ValidatorMapping creates it for the matching
 * interface.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validators;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ValidationFramework.API.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Binders;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Validator;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Validators
{
    internal class EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidator:
        ObjectValidator<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine>
    {
        protected override IObjectBinder<IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine> DefaultBinder
        {
            // Each read returns a new binder. EmployeePaymentTemplateValidator binds this same
            // binder type directly for such lines inside a template.
            get { return new EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidationBinder(); }
        }
    }
}
