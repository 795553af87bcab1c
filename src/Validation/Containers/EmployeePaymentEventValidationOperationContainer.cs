/*
 * Builds the list of validation operations run against an employee payment event. Each entry pairs
 * a rule object with a lambda that selects the part of the event it inspects, through the
 * inherited MakePropertyRule or MakeObjectRule helpers. Some entries pass a third argument: either
 * a length limit or a ValidationCodes value for that rule. The single property getter returns the
 * whole list, so adding or removing a check means editing that array.
 */
using System.Collections.Generic;

using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    /// <summary>
    /// Typed to ISAPIEmployeePaymentEvent, so every selector below reads members of that interface;
    /// its only override is ValidationOperations.
    /// </summary>
    internal class EmployeePaymentEventValidationOperationContainer : ValidationOperationContainer<ISAPIEmployeePaymentEvent>
    {
        public override IEnumerable<IValidationOperation<ISAPIEmployeePaymentEvent>> ValidationOperations
        {
            // A new array is created on each read, so every caller gets its own list of freshly
            // constructed rule instances.
            get
            {
                // Several targets get more than one check. DateOccurred gets six, and Lines and
                // EmployeePaymentEventAllocations get five each. EventId gets four: a 13-character
                // limit, no leading spaces, no trailing spaces and the duplicate cheque number
                // rule. StringMaxLengthRule is reused with different limits: 255 for Address and
                // Memo, 13 for EventId. PayPeriodLineEndAfterStartRule appears twice, once
                // selecting PayPeriodEnd and once PayPeriodStart. The Amount entry names IAmount
                // as an explicit type argument to MakeObjectRule.
                return new IValidationOperation<ISAPIEmployeePaymentEvent>[]
                {
                    MakePropertyRule(new AccountExistsRule(), @_ => @_.AccountId, ValidationCodes.InvalidReferenceAccountNotFound),
                    MakePropertyRule(new StringMaxLengthRule(), @_ => @_.Address, 255),
                    MakeObjectRule<IAmount>(new VoidTransactionRule<ISAPIEmployeePaymentEvent>(), @_ => @_.Amount),
                    MakePropertyRule(new CardExistsRule(), @_ => @_.CardId, ValidationCodes.CardNotFound),
                    MakePropertyRule(new CategoryExistsRule(), @_ => @_.CategoryId),
                    MakeObjectRule(new CategoryRequiredRule<ISAPIEmployeePaymentEvent>(), @_ => @_.CategoryId),
                    MakePropertyRule(new DateTimeInvalidRule(), @_ => @_.DateOccurred),
                    MakePropertyRule(new DateInCurrentPayrollYearRule(), @_ => @_.DateOccurred),
                    MakeObjectRule(new DateOccurredBeforeConversionMonthRule<ISAPIEmployeePaymentEvent>(), @_ => @_.DateOccurred),
                    MakeObjectRule(new DateOccurredBeforePreviousFinancialYearRule<ISAPIEmployeePaymentEvent>(), @_ => @_.DateOccurred),
                    MakeObjectRule(new DateOccurredInLockPeriodRule<ISAPIEmployeePaymentEvent>(), @_ => @_.DateOccurred),
                    MakeObjectRule(new DateOccurredOnOrAfterConversionMonthRule<ISAPIEmployeePaymentEvent>(), @_ => @_.DateOccurred),
                    MakeObjectRule(new ElectronicPaymentEventMethodHasPaymentAllocationsRule(), @_ => @_.EmployeePaymentEventAllocations),
                    MakeObjectRule(new HourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssignedRule(), @_ => @_.Lines),
                    MakeObjectRule(new JobsLinkedWithEmployeePaymentEventFinancialLinesMustExistRule(), @_ => @_.Lines),
                    MakeObjectRule(new EmployeePaymentEventJobAllocationRule(), @_ => @_.Lines),
                    MakeObjectRule(new EmployeePaymentEventLinePayrollCategoryExistsRule(), @_ => @_.Lines),
                    MakeObjectRule(new MinimumAllocationAmountBelowZeroRule(), @_ => @_.EmployeePaymentEventAllocations),
                    MakeObjectRule(new MinimumAllocationAmountReversalBelowZeroRule(), @_ => @_.EmployeePaymentEventAllocations),
                    MakeObjectRule(new MinimumAllocationAmountReversalAboveZeroRule(), @_ => @_.EmployeePaymentEventAllocations),
                    MakeObjectRule(new TotalPercentagePaymentEventRule(), @_ => @_.EmployeePaymentEventAllocations),
                    MakePropertyRule(new StringMaxLengthRule(), @_ => @_.EventId, 13),
                    MakePropertyRule(new StringNoLeadingSpacesRule(), @_ => @_.EventId),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), @_ => @_.EventId),
                    MakeObjectRule(new DuplicateChequeNumberRule<ISAPIEmployeePaymentEvent>(), @_ => @_.EventId),
                    MakeObjectRule(new BankReconciliationChangedRule<ISAPIEmployeePaymentEvent>(), @_ => @_.Id),
                    MakeObjectRule(new LinesHaveUniquePayrollCategoryIdRule(), @_ => @_.Lines),
                    MakePropertyRule(new StringMaxLengthRule(), @_ => @_.Memo, 255),
                    MakeObjectRule(new PayPeriodLineEndAfterStartRule(), @_ => @_.PayPeriodEnd),
                    MakeObjectRule(new PayPeriodLineEndAfterStartRule(), @_ => @_.PayPeriodStart)
                };
            }
        }
    }
}
