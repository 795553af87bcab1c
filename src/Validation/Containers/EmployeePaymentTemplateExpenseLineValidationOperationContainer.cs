/*
 * Declares the checks for an expense line of an employee payment template. AccountId gets an
 * existence rule and a postable rule. Amount is capped above and below. ExpenseAccountId and
 * ExpensePayrollCategoryId each get an existence rule.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.BusinessLayer.Utilities;
    using VALNEVIK.Huxley.API.Core;

    internal class EmployeePaymentTemplateExpenseLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateExpenseLine>
    {
        /// <summary>
        /// The property is expression-bodied, so each read builds a fresh array of operations.
        /// </summary>
        public override IEnumerable<IValidationOperation<IEmployeePaymentTemplateExpenseLine>> ValidationOperations => new IValidationOperation<IEmployeePaymentTemplateExpenseLine>[]
        {
            MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, (ValidationCodes?)4877),
            MakePropertyRule(new AccountIsPostableRule(), _ => _.AccountId, (ValidationCodes?)4876),
            MakePropertyRule(new AmountMaximumValueRule(), _ => _.Amount, new AmountValue(9999999999999.99m)),
            MakePropertyRule(new AmountMinimumValueRule(), _ => _.Amount, new AmountValue(-9999999999999.99m)),
            MakePropertyRule(new AccountExistsRule(), _ => _.ExpenseAccountId, (ValidationCodes?)4877),
            MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.ExpensePayrollCategoryId, (ValidationCodes?)4851),
        };
    }
}
