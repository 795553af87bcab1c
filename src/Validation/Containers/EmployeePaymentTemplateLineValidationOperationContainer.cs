/*
 * Declares the checks for a plain employee payment template line. AccountId gets an existence rule
 * and a postable rule. Amount gets matching upper and lower limits. PayrollCategoryId gets an
 * existence check.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.BusinessLayer.Utilities;
    using VALNEVIK.Huxley.BusinessLayer.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

    public class EmployeePaymentTemplateLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateLine>
    {
        /// <summary>
        /// The property is expression-bodied, so every access builds a new operation array.
        /// </summary>
        public override IEnumerable<IValidationOperation<IEmployeePaymentTemplateLine>> ValidationOperations => new IValidationOperation<IEmployeePaymentTemplateLine>[]
        {
            MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, (ValidationCodes?)4877),
            MakePropertyRule(new AccountIsPostableRule(), _ => _.AccountId, (ValidationCodes?)4876),
            MakePropertyRule(new AmountMaximumValueRule(), _ => _.Amount, new AmountValue(9999999999999.99m)),
            MakePropertyRule(new AmountMinimumValueRule(), _ => _.Amount, new AmountValue(-9999999999999.99m)),
            MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.PayrollCategoryId, (ValidationCodes?)4854),
        };
    }
}
