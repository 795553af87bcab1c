/*
 * Lists the validation checks that apply to an employee payment template. Each entry pairs a rule
 * with a selector over the template. Property rules get one selected value and, where given, a
 * limit, a validation code and a severity. Object rules are built from a rule and a selector for a
 * category, collection or transaction number. To add or remove a check, edit the array built in
 * the getter.
 */
#region

using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.ValueObjects;

#endregion

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    /// <summary>
    /// The generic base binds the container to IEmployeePaymentTemplate, so every selector below is
    /// typed against that interface.
    /// </summary>
    internal class EmployeePaymentTemplateValidationOperationContainer : ValidationOperationContainer<IEmployeePaymentTemplate>
    {
        /// <summary>
        /// Numeric arguments are limits: Address and Memo allow 255 characters, and
        /// TransactionNumber allows 8 characters with no leading or trailing spaces.
        /// </summary>
        public override IEnumerable<IValidationOperation<IEmployeePaymentTemplate>> ValidationOperations
        {
            // Every read allocates a new array of fresh rule instances, so no rule object is
            // shared between reads, and callers that enumerate more than once pay that cost each
            // time.
            get
            {
                // DeliveryStatus gets a minimum of 0 and a maximum of 3, and PaymentMethod gets 0
                // and 2. CalculatedNetAmount is checked twice, once against a minimum of 0 and
                // once against zero, and each check passes Severity.Warning with its own code.
                // Lines, EmployeePaymentTemplateAllocations and TimeAllocationData each also get a
                // not-null rule.
                return new IValidationOperation<IEmployeePaymentTemplate>[]
                {
                    MakePropertyRule(new StringMaxLengthRule(), _ => _.Address, 255),
                    MakePropertyRule(new DecimalMinimumValueRule(), _ => _.CalculatedNetAmount(), 0, ValidationCodes.EmploymentTerminationPaymentTotalCantBeNegative, Severity.Warning),
                    MakePropertyRule(new DecimalIsNotZeroRule(), _ => _.CalculatedNetAmount(), ValidationCodes.NetAmountCannotBeZero, Severity.Warning),
                    MakePropertyRule(new CategoryExistsRule(), _ => _.CategoryId),
                    MakeObjectRule(new CategoryRequiredRule<IEmployeePaymentTemplate>(), _ => _.CategoryId),
                    MakePropertyRule(new IntegerMaximumValueRule(), _ => _.DeliveryStatus, 3),
                    MakePropertyRule(new IntegerMinimumValueRule(), _ => _.DeliveryStatus, 0),
                    MakePropertyRule(new CardExistsRule(), _ => _.EmployeeId, ValidationCodes.EmployeeWithCurrentFinancialPeriodNotFound),
                    MakePropertyRule(new EmployeeNotTerminatedRule(), _ => _.EmployeeId),
                    MakeObjectRule(new ElectronicPaymentTemplateMethodHasPaymentAllocationsRule(), _ => _.EmployeePaymentTemplateAllocations),
                    MakeObjectRule(new TotalPercentagePaymentTemplateRule(), _ => _.EmployeePaymentTemplateAllocations),
                    MakeObjectRule(new EmployeePaymentTemplateHasLinesRule(), _ => _.Lines),
                    MakeObjectRule(new EmployeePaymentTemplateLineAmountNotAboveLimitRule(), _ => _.Lines),
                    MakeObjectRule(new EmployeePaymentTemplateLineHaveUniquePayrollCategoryIdRule(), _ => _.Lines),
                    MakeObjectRule(new EmployeePaymentTemplateHourlyWagesLinesWithLinkedEntitlementsHaveEntitlementsAssignedRule(), _ => _.Lines),
                    MakeObjectRule(new EmployeePaymentTemplateJobAllocationRule(), _ => _.Lines),
                    MakeObjectRule(new EmployeePaymentTemplateLinePayrollCategoryExistsRule(), _ => _.Lines),
                    MakeObjectRule(new JobsLinkedWithEmployeePaymentTemplateFinancialLinesMustExistRule(), _ => _.Lines),
                    MakeObjectRule(new JobsLinkedWithEmployeePaymentTemplateFinancialLinesMustBeDetailRule(), _ => _.Lines),
                    MakePropertyRule(new StringMaxLengthRule(), _ => _.Memo, 255),
                    MakePropertyRule(new CardIsActiveRule(), _ => _.EmployeeId),
                    MakePropertyRule(new IntegerMaximumValueRule(), _ => _.PaymentMethod, 2),
                    MakePropertyRule(new IntegerMinimumValueRule(), _ => _.PaymentMethod, 0),
                    MakePropertyRule(new StringMaxLengthRule(), _ => _.TransactionNumber, 8),
                    MakePropertyRule(new StringNoLeadingSpacesRule(), _ => _.TransactionNumber),
                    MakePropertyRule(new StringNoTrailingSpacesRule(), _ => _.TransactionNumber),
                    MakePropertyRule(new ValueNotNullRule<IDictionary<int, IEmployeePaymentTemplateAllocation>>(), _ => _.EmployeePaymentTemplateAllocations),
                    MakePropertyRule(new ValueNotNullRule<IList<IEmployeePaymentTemplateLineBase>>(), _ => _.Lines),
                    MakePropertyRule(new ValueNotNullRule<IList<IPayRunTimeAllocationData>>(), _ => _.TimeAllocationData),
                    MakeObjectRule(new DuplicateTransactionNumberRule<IEmployeePaymentTemplate>(), _ => _.TransactionNumber),
                    MakeObjectRule(new EmployeePaymentTemplateLumpSumETotalAmountUnderLimitRule(), _ => _.Lines),
                    MakeObjectRule(new EmployeePaymentTemplateEtpLineAmountPositiveRule(), _ => _.Lines),
                    MakeObjectRule(new EmployeePaymentTemplateEtpCodeRequiredRule(), _ => _.Lines),
                };
            }
        }
    }
}
