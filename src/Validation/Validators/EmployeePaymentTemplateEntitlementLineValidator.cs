/*
 * Validates a single entitlement line of an employee payment template through one object binder,
 * with no child objects. ValidatorMapping creates it for IEmployeePaymentTemplateEntitlementLine.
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
    internal class EmployeePaymentTemplateEntitlementLineValidator:
        ObjectValidator<IEmployeePaymentTemplateEntitlementLine>
    {
        protected override IObjectBinder<IEmployeePaymentTemplateEntitlementLine> DefaultBinder
        {
            // Each read returns a new binder. EmployeePaymentTemplateValidator binds this same
            // binder type directly for entitlement lines inside a template.
            get { return new EmployeePaymentTemplateEntitlementLineValidationBinder(); }
        }
    }
}
