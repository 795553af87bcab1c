/*
 * Validates a single hourly-wages line of an employee payment template through one object binder,
 * with no child objects. Unlike most line validators it is public, and ValidatorMapping creates it
 * for its interface.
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
    public class EmployeePaymentTemplateHourlyWagesLineValidator:
        ObjectValidator<IEmployeePaymentTemplateHourlyWagesLine>
    {
        protected override IObjectBinder<IEmployeePaymentTemplateHourlyWagesLine> DefaultBinder
        {
            // Each read returns a new binder. EmployeePaymentTemplateValidator binds this same
            // binder type directly for such lines inside a template.
            get { return new EmployeePaymentTemplateHourlyWagesLineValidationBinder(); }
        }
    }
}
