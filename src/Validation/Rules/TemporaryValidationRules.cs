/*
 * Validation rules for payroll payment templates, numeric and string values, accounts, payroll
 * categories and business-event dates. Each rule extends a shared rule base and overrides
 * Evaluate, which returns true to pass and false to fail. DefaultFailureCode gives the code that
 * is reported, and an overridden Severity turns some rules into warnings. Most rules read company
 * preferences, accounting properties, accounts or cards from the IScopedDictionary context. The
 * two DatabaseRule classes work in two steps: GetInitializationOperations yields a query whose
 * callback calls SetKey, and Evaluate later reads the scoped flag stored under Key, so that query
 * has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Resources;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.General;
using ScopedValues = VALNEVIK.JalviBex.QueryRepository.Utilities.ScopedValues;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Payroll;



namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks that an employee payment template has at least one line.
    /// </summary>
    public class EmployeePaymentTemplateHasLinesRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EmployeePaymentTemplateMustHaveOneLine;

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate value)
        {
            // A null Lines collection passes; only a collection that exists but is empty fails.
            if (value.Lines == null)
            {
                return true;
            }

            return value.Lines.Count > 0;
        }
    }

    /// <summary>
    /// Checks that an electronic payment template has at least one payment allocation
    /// </summary>
    public class ElectronicPaymentTemplateMethodHasPaymentAllocationsRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EmployeePaymentTemplateElectronicPaymentMustHaveOneEAllocation;

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate value)
        {
            // A null allocation list passes whatever the payment method is.
            if (value.EmployeePaymentTemplateAllocations == null)
            {
                return true;
            }

            // Only EFT templates need allocations. Any other method passes, and an EFT template
            // with an empty list fails.
            return value.PaymentMethod != PaymentMethodEmployee.EFT
                   || value.EmployeePaymentTemplateAllocations
                       .Count > 0;
        }
    }



    /// <summary>
    /// A rule to ensure the minimum value of an integer has not been violated.
    /// </summary>
    public class IntegerMinimumValueRule : PropertyRule<object, int>
    {
        /// <summary>
        /// value is unboxed with a direct cast, so it must hold a boxed int; null or another type
        /// throws rather than failing. The minimum itself passes, e.g. 5 against a minimum of 5.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, object value, int parameter1)
        {
            return (int)value >= parameter1;
        }

        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.ValueCannotBeLessThanMinimumValue;
    }

    /// <summary>
    /// A rule to ensure the maximum value of an integer has not been violated.
    /// </summary>
    public class IntegerMaximumValueRule : PropertyRule<object, int>
    {
        public override bool Evaluate(IScopedDictionary context, object value, int parameter1)
        {
            // Uses the same unboxing cast as the minimum rule; a value equal to the maximum
            // passes.
            return (int)value <= parameter1;
        }

        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.ValueCannotBeGreaterThanMaximumValue;
    }

    /// <summary>
    /// A rule to ensure the decimal value is not zero.
    /// </summary>
    public class DecimalIsNotZeroRule : PropertyRule<decimal>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.DecimalValueCannotBeZero;

        public override bool Evaluate(IScopedDictionary context, decimal value)
        {
            // Only exact zero fails, and decimal equality ignores scale, so 0.00 fails too.
            return value != decimal.Zero;
        }
    }

    /// <summary>
    /// Checks the Percentage AllocationAmount of an allocation.
    /// The value may not exceed 100 percentage points.
    /// </summary>
    public class MaximumPercentageAmountRule : ObjectRule<IEmployeePaymentTemplateAllocation>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.MaximumPercentageAmount;

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplateAllocation allocation)
        {
            // Allocations that are not of the Percentage type skip this check whatever their
            // amount is.
            if (allocation.AllocationType != AllocationType.Percentage)
            {
                return true;
            }

            // The bound is inclusive: 100 passes and 100.01 fails.
            if (allocation.AllocationAmount <= 100)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Warns when any Payment Template Lines with non-zero amounts do not have a Job assigned
    /// </summary>
    public class EmployeePaymentTemplateJobAllocationRule : ObjectRule<IEmployeePaymentTemplate>
    {
        public override Severity Severity => Severity.Warning;
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EmployeePaymentTemplateTransactionWithoutJobAssigned;

        public override bool Evaluate(IScopedDictionary context, IEmployeePaymentTemplate template)
        {
            // A null template or a template with no lines passes before any preferences lookup is
            // made.
            if (template == null)
            {
                return true;
            }

            if (template.Lines.IsEmpty())
            {
                return true;
            }

            // The check only runs when the company preference to warn about transactions without a
            // job is switched on.
            var warnTransactionNoJobAssigned = context.GetCompanyPreferences().WarnTransactionNoJobAssigned;

            if (!warnTransactionNoJobAssigned)
            {
                return true;
            }

            // Only financial lines are examined; OfType drops lines of every other type.
            foreach (var line in template.Lines.OfType<IEmployeePaymentTemplateFinancialLine>())
            {
                // Zero-amount lines and lines with at least one job allocation are skipped. The
                // first non-zero line with a null or empty allocation list fails the template:
                // lines of 0 with no job and 50 with a job pass, but adding a line of 20 with no
                // job fails.
                if (line.Amount.Value == decimal.Zero ||
                    ((line.JobAllocationList != null) && line.JobAllocationList.Count > 0))
                {
                    continue;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Supplies the template's employee id as the single parameter and falls back to the base
        /// parameters for a null instance.
        /// </summary>
        public override IEnumerable<object> Parameters(IScopedDictionary context, IEmployeePaymentTemplate instance)
        {
            if (instance == null)
            {
                return base.Parameters(context, null);
            }

            return new object[] { instance.EmployeeId };
        }
    }

   

    /// <summary>
    /// A rule to ensure the maximum value of a decimal has not been violated.
    /// </summary>
    public class DecimalMaximumValueRule : ValueCompareRule<decimal>
    {
        /// <summary>
        /// The maximum-value failure code is passed to the base class.
        /// </summary>
        public DecimalMaximumValueRule()
            : base(ValidationCodes.ValueCannotBeGreaterThanMaximumValue)
        {
        }

        /// <summary>
        /// Only a comparison result of zero or below passes, so a value equal to the limit is
        /// within range.
        /// </summary>
        protected override bool TranslateCompareResult(int compareResult) => compareResult <= 0;
    }

    /// <summary>
    /// Checks if the end date has been typed without a start date
    /// </summary>
    internal class EndDateWithoutStartDateRule<TLine> : ObjectRule<TLine> where TLine : IEmployeePaymentTemplateLineBase
    {
        /// <summary>
        /// Only hourly and financial-and-hourly lines are checked, and any other line type passes.
        /// The rule fails only when an end date is present without a start date; when both dates
        /// are set, their order is what EndDateBeforeStartDateRule checks.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, TLine line)
        {
            switch (line)
            {
                // Switch cases are tried in order, so a line that matches both interfaces is
                // handled by this first case.
                case IEmployeePaymentTemplateHourlyLine employeePaymentTemplateLine:
                    if (!employeePaymentTemplateLine.StartDate.HasValue)
                    {
                        return !employeePaymentTemplateLine.EndDate.HasValue;
                    }
                    // Breaking out after finding a start date leads to the pass at the end of the
                    // method.
                    break;
                case IEmployeePaymentTemplateFinancialAndHourlyLine hourlyAndFinancialLine:
                    if (!hourlyAndFinancialLine.StartDate.HasValue)
                    {
                        return !hourlyAndFinancialLine.EndDate.HasValue;
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EndDateRequiredWhenStartDateProvided;
    }

    /// <summary>
    /// Checks if the end date is before the start date.
    /// </summary>
    internal class EndDateBeforeStartDateRule<TLine> : ObjectRule<TLine> where TLine : IEmployeePaymentTemplateLineBase
    {
        public override bool Evaluate(IScopedDictionary context, TLine line)
        {
            switch (line)
            {
                case IEmployeePaymentTemplateHourlyLine employeePaymentTemplateLine:
                    // Passes if either date is missing. An end date equal to the start date
                    // passes, and one a day earlier fails.
                    return !employeePaymentTemplateLine.StartDate.HasValue ||
                        !employeePaymentTemplateLine.EndDate.HasValue ||
                        employeePaymentTemplateLine.EndDate >= employeePaymentTemplateLine.StartDate;
                case IEmployeePaymentTemplateFinancialAndHourlyLine hourlyAndFinancialLine:
                    return !hourlyAndFinancialLine.StartDate.HasValue ||
                        !hourlyAndFinancialLine.EndDate.HasValue ||
                        hourlyAndFinancialLine.EndDate >= hourlyAndFinancialLine.StartDate;
                default:
                    return true;
            }
        }

        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EndDateOnOrAfterStartDate;
    }

    /// <summary>
    /// A rule to ensure the minimum value of a decimal has not been violated.
    /// </summary>
    public class DecimalMinimumValueRule : ValueCompareRule<decimal>
    {
        public DecimalMinimumValueRule()
            : base(ValidationCodes.ValueCannotBeLessThanMinimumValue)
        {
        }

        /// <summary>
        /// Mirrors the maximum rule: a comparison result of zero or above passes, so the minimum
        /// itself is allowed.
        /// </summary>
        protected override bool TranslateCompareResult(int compareResult) => compareResult >= 0;
    }

    /// <summary>
    /// A rule to ensure the account is not a header account.
    /// </summary>
    public class AccountIsPostableRule : PropertyRule<int?>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.AccountMustBePostable;

        public override bool Evaluate(IScopedDictionary context, int? id)
        {
            // Passes when no account is selected.
            if (!id.HasValue)
            {
                return true;
            }

            var account = context.GetAccountById<IAccountValidationProjection>(id);

            // An id that matches no account passes here; only an account that is found but not
            // postable fails.
            if (account == null)
            {
                return true;
            }

            return account.IsPostable();
        }
    }

    /// <summary>
    /// A rule to ensure that a payroll category exists. The rule depends on the EntityExists to check 
    /// and ensure that the default payroll category populates the repository
    /// </summary>
    public class PayrollCategoryExistsRule : EntityExistsRule<IPayrollCategoryValidationProjection>
    {
        /// <summary>
        /// Gives the base existence check the scoped key for payroll categories and a lookup of the
        /// category projection by id.
        /// </summary>
        public PayrollCategoryExistsRule()
            : base(ScopedValues.PayrollCategory, (context, id) => context.GetPayrollCategoryById<IPayrollCategoryValidationProjection>(id))
        {
        }
    }

    /// <summary>
    /// A rule to ensure the minimum number of characters in a string has not been violated.
    /// </summary>
    public class StringMinLengthRule : PropertyRule<string, int>
    {
        public override bool Evaluate(IScopedDictionary context, string str, int minLength)
        {
            // Null passes, but an empty string fails whenever minLength is above zero, e.g. ""
            // against 1.
            if (str == null)
            {
                return true;
            }

            return str.Length >= minLength;
        }

        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.StringMustBeAtLeastMinLengthCharacters;
    }


    /// <summary>
    /// A rule to detect if a customer has sales or not.
    /// </summary>
    public class CustomerHasSalesRule<TEntity> : DatabaseRule<TEntity> where TEntity : ISAPIBaseTransferEvent
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.CustomerHasSales;
        public override Severity Severity => Severity.Warning;

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TEntity instance)
        {
            // A missing card id is sent to the query as 0, while the callback keys the result by
            // the nullable CardId so that Evaluate finds it under Key.
            yield return new DoesCardReferenceAnySalesInitializationOperation(instance.CardId.GetValueOrDefault(), () => SetKey(instance.CardId));
        }

        /// <summary>
        /// Warns when the event's card is a customer that sales already refer to.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, TEntity transferEvent)
        {
            // Passes when the event or its card id is null, when the card is not found, or when
            // the card is not a customer. Otherwise the scoped flag under Key decides, and a true
            // flag raises the warning.
            if (transferEvent?.CardId == null || context.GetCardById<ICardValidationProjection>(transferEvent.CardId)?.Type != CardType.Customer)
                return true;

            return !context.GetScopedValue(Key, true);
        }
    }

    public class DateOccurredBeforeConversionMonthRule<TEntity> : ObjectRule<TEntity> where TEntity : IBusinessEventBase
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EventDateBeforeConversionMonth;

        public override bool Evaluate(IScopedDictionary context, TEntity beb)
        {
            // Historical sales and purchases are exempt from the conversion-date check.
            if ((beb is ISaleEvent saleEvent) && saleEvent.IsHistorical)
                return true;
            if ((beb is IPurchaseEvent purchaseEvent) && purchaseEvent.IsHistorical)
                return true;

            var accountingPropertiesValidationProjection = context.GetAccountingProperties();

            // With no accounting properties record there is nothing to compare against, so the
            // event passes.
            if (accountingPropertiesValidationProjection == null)
                return true;

            var convertDate = accountingPropertiesValidationProjection.ConvertDate;

            // Only calendar dates are compared, so an event on the conversion date passes at any
            // time of day, and one dated the day before fails.
            if (beb.DateOccurred.Date.CompareTo(convertDate.Date) < 0)
                return false;

            return true;
        }
    }

    public class DateOccurredBeforeFinancialYearRule<TEntity> : DateOccurredBeforeFinancialYearRuleBase<TEntity>
        where TEntity : IBusinessEventBase
    {
        public override bool Evaluate(IScopedDictionary context, TEntity beb)
        {
            if ((beb is ISaleEvent saleEvent) && saleEvent.IsHistorical)
                return true;
            if ((beb is IPurchaseEvent purchaseEvent) && purchaseEvent.IsHistorical)
                return true;

            var accountingPropertiesValidationProjection = context.GetAccountingProperties();

            if (accountingPropertiesValidationProjection == null)
                return true;

            // The time of day is dropped on both sides, so any time on the first day of the
            // financial year passes.
            var startOfFinancialYear = accountingPropertiesValidationProjection.StartOfFinancialYear.Date;
            var date = beb.DateOccurred.Date;

            if (date.CompareTo(startOfFinancialYear) >= 0)
                return true;

            // The base class picks the failure code from the entitlement, so this call has to come
            // before the rule reports the failure.
            SetDateOccurredErrorCodeBaseOnEntitlement(context);
            return false;
        }
    }


    public class DateOccurredInLockPeriodRule<TEntity> : DatabaseRule<TEntity>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EventDateInALockedPeriod;

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TEntity instance)
        {
            // Entities that are not business events queue no query, and Evaluate also passes them.
            IBusinessEventBase bEvent = instance as IBusinessEventBase;
            if (bEvent == null)
            {
                yield break;
            }

            else yield return new DoesEventHaveAnyJournalTransactionsBeforeDateInitializationOperation(bEvent.Id, () => SetKey(bEvent.Id));
        }

        public override bool Evaluate(IScopedDictionary context, TEntity beb)
        {
            // Historical sales and purchases, along with sale and purchase orders and quotes, are
            // never checked against the lock date.
            if ((beb is ISaleEvent saleEvent) && saleEvent.IsHistorical)
                return true;
            if ((beb is IPurchaseEvent purchaseEvent) && purchaseEvent.IsHistorical)
                return true;
            if ((beb is ISaleOrder) || (beb is ISaleQuote) || (beb is IPurchaseOrder) || (beb is IPurchaseQuote))
                return true;

            var companyPreferencesValidationProjection = context.GetCompanyPreferences();

            // The check applies only when preferences exist, period locking is switched on and a
            // lock date is set.
            if (companyPreferencesValidationProjection == null)
                return true;

            if (!companyPreferencesValidationProjection.LockPeriods)
                return true;
            DateTime? lockDate = companyPreferencesValidationProjection.LockDate;
            if (!lockDate.HasValue)
                return true;

            if (!(beb is IBusinessEventBase businessEvent))
                return true;


            // An event dated before the lock date fails whether it is new or existing; an event
            // dated on the lock date itself goes on to the next checks.
            if (businessEvent.DateOccurred.Date.CompareTo(lockDate.Value.Date) < 0)
                return false;

            // All entities after this point that are new are allowed
            if (businessEvent.Id == default(int))
                return true;

            // For an existing event, the flag stored under Key by the initialization query
            // decides: true fails and false passes.
            var lockDateAlreadyViolated = context.GetScopedValue<string, bool>(Key, true);

            if (!lockDateAlreadyViolated)
                return true;

            return false;
        }
    }

    public class DateOccurredIs13PeriodChangedRule<TEntity> : ObjectRule<TEntity> where TEntity : class, IBusinessEventBase
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EventDateIs13PeriodChanged;
        public override Severity Severity => Severity.Warning;

        public override bool Evaluate(IScopedDictionary context, TEntity beb)
        {
            return true;
        }
    }

    
    public class DateOccurredOnOrAfterConversionMonthRule<TEntity> : ObjectRule<TEntity> where TEntity : class, IBusinessEventBase
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EventDateIsNotInConversionPeriod;
        public override Severity Severity => Severity.Warning;

        public override bool Evaluate(IScopedDictionary context, TEntity beb)
        {
            // Only sales and purchases are checked; any other event passes.
            if (!(beb is ISaleEvent) && !(beb is IPurchaseEvent))
                return true;

            var accountingPropertiesValidationProjection = context.GetAccountingProperties();

            // A missing accounting properties record passes, as in the other date rules.
            if (accountingPropertiesValidationProjection == null)
                return true;

            var convertDate = accountingPropertiesValidationProjection.ConvertDate;

            // Events dated before the conversion date pass, because the warning concerns only
            // historical entries dated on or after it.
            if (beb.DateOccurred.Date.CompareTo(convertDate.Date) < 0)
                return true;

            // A historical sale or purchase dated on or after the conversion date raises the
            // warning; non-historical ones pass.
            if ((beb is ISaleEvent saleEvent) && saleEvent.IsHistorical)
                return false;

            if ((beb is IPurchaseEvent purchaseEvent) && purchaseEvent.IsHistorical)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Validates a date can be recorded into a system variable (i.e. it is not too small to hold it)
    /// </summary>
    public class DateTimeInvalidRule : PropertyRule<DateTime?>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.DatetimeInvalid;

        public override bool Evaluate(IScopedDictionary context, DateTime? dt)
        {
            // A null date passes.
            if (!dt.HasValue)
                return true;

            // Only the year is compared, so every date in 1753 passes and every date in 1752 or
            // earlier fails.
            if (dt.Value.Year >= 1753)
                return true;

            return false;
        }
    }
}
