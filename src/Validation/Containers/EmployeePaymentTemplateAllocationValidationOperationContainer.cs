/*
 * Declares the checks for an employee payment template allocation. AllocationAmount gets a minimum
 * rule with decimal.Zero as its argument, plus a percentage rule. BankingDetails is passed to four
 * separate existence rules.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    using System.Collections.Generic;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;

    public class EmployeePaymentTemplateAllocationValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplateAllocation>
    {
        /// <summary>
        /// The property is expression-bodied, so every read allocates a new array and new rule
        /// instances.
        /// </summary>
        public override IEnumerable<IValidationOperation<IEmployeePaymentTemplateAllocation>> ValidationOperations => new IValidationOperation<IEmployeePaymentTemplateAllocation>[]
        {
            MakePropertyRule(new DecimalMinimumValueRule(), _ => _.AllocationAmount, decimal.Zero),
            MakeObjectRule<decimal>(new MaximumPercentageAmountRule(), _ => _.AllocationAmount),
            MakePropertyRule(new BankingDetailExistsRule(), _ => _.BankingDetails),
            MakePropertyRule(new BankNumberExistsRule(), _ => _.BankingDetails),
            MakePropertyRule(new BankABAAccountNumberExistsRule(), _ => _.BankingDetails),
            MakePropertyRule(new BankAccountNameExistsRule(), _ => _.BankingDetails),
        };
    }
}
