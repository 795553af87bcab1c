/*
 * Declares the checks for an after-tax superannuation deduction line on an employee payment
 * template. Its account and amount entries match the template line: an existence rule and a
 * postable rule on AccountId, then mirrored limits on Amount. Only the category property and its
 * code differ.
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

    internal class EmployeePaymentTemplateSuperannuationDeductionAfterTaxLineValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>
    {
        /// <summary>
        /// The property is expression-bodied, so each read allocates new rules.
        /// </summary>
        public override IEnumerable<IValidationOperation<IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>> ValidationOperations => new IValidationOperation<IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine>[]
        {
            MakePropertyRule(new AccountExistsRule(), _ => _.AccountId, (ValidationCodes?)4877),
            MakePropertyRule(new AccountIsPostableRule(), _ => _.AccountId, (ValidationCodes?)4876),
            MakePropertyRule(new AmountMaximumValueRule(), _ => _.Amount, new AmountValue(9999999999999.99m)),
            MakePropertyRule(new AmountMinimumValueRule(), _ => _.Amount, new AmountValue(-9999999999999.99m)),
            MakePropertyRule(new PayrollCategoryExistsRule(), _ => _.SuperannuationDeductionAfterTaxPayrollCategoryId, (ValidationCodes?)4845),
        };
    }
}
