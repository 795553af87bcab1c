using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;

// ReSharper disable CoVariantArrayConversion

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    /// <summary>
    /// Container for validating entities of type IGeneralAccountingEvent. This class
    /// contains rules to validate entities which have the IGeneralAccountingEvent
    /// contract, which includes all implementors of IGeneralAccountingEvent contained
    /// in the application. For example this container will be call for validation of
    /// entities of type IExpenseBill, IExpenseRefund, ICashReceipt, IDirectoryAdjustment,
    /// IExpensePayment, ICashDisbursement, IPayrollAdjustment, IPayrollPayment, IPayrollRefund,
    /// IInventoryAdjustment, IInventoryAssemblyRequest, ICustomerRefund, IDirectoryAdjustment,
    /// ISalesDelivery, IFixedAssetAdjustment e.c.t.
    /// </summary>
    internal class GeneralAccountingEventValidationOperationContainer : ValidationOperationContainer<IGeneralAccountingEvent>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralAccountingEventValidationOperationContainer"/> class.
        /// </summary>
        public GeneralAccountingEventValidationOperationContainer()
        {
        }

        /// <summary>
        /// Gets the validation operations for validating entities of type IGeneralAccountingEvent
        /// </summary>
        public override IEnumerable<IValidationOperation<IGeneralAccountingEvent>> ValidationOperations
        {
            // A new array is built on every read, so each caller gets its own sequence and changes
            // to one never reach another or later reads.
            get
            {
                // The limits set here are 13 characters for EventId and 255 for Memo. EventId is
                // also checked for leading and trailing spaces, so a value such as " INV-1" fails
                // even though it fits in 13 characters. Several rules look at the same member:
                // DateOccurred alone has six, and Lines has five covering tax, balance and
                // credit/debit. Each entry stands on its own, so a rule can be added or removed
                // without changing the others. The last selector casts the entity directly to
                // ISAPIGeneralAccountingEvent. Any IGeneralAccountingEvent passed through this
                // container must also implement that interface, or an InvalidCastException is
                // thrown when the selector runs.
                return new IValidationOperation<IGeneralAccountingEvent>[]
                #region Validation Operations
                       {
                           MakePropertyRule(new CategoryExistsRule(), _ => _.CategoryId),
                           MakeObjectRule(new CategoryRequiredRule<IGeneralAccountingEvent>(), _ => _.CategoryId),
                           MakeObjectRule(new ForeignCurrencyRule<IGeneralAccountingEvent>(), _ => _.ForeignCurrencyId),
                           MakePropertyRule(new DateTimeInvalidRule(), _ => _.DateOccurred),
                           MakePropertyRule(new DateTimeNotDefaultRule(), _ => _.DateOccurred),
                           MakeObjectRule(new DateOccurredBeforeConversionMonthRule<IGeneralAccountingEvent>(), _ => _.DateOccurred),
                           MakeObjectRule(new DateOccurredBeforeFinancialYearRule<IGeneralAccountingEvent>(), _ => _.DateOccurred),
                           MakeObjectRule(new DateOccurredInLockPeriodRule<IGeneralAccountingEvent>(), _ => _.DateOccurred),
                           MakeObjectRule(new DateOccurredOnOrAfterConversionMonthRule<IGeneralAccountingEvent>(), _ => _.DateOccurred),
                           MakePropertyRule(new StringMaxLengthRule(), _ => _.EventId, 13),
                           MakePropertyRule(new StringNoLeadingSpacesRule(), _ => _.EventId),
                           MakePropertyRule(new StringNoTrailingSpacesRule(), _ => _.EventId),
                           MakeObjectRule(new BankReconciliationChangedRule<IGeneralAccountingEvent>(), _ => _.Id),
                           MakeObjectRule(new ForeignCurrencyOnlyZeroRateTaxAllowedRule<IGeneralAccountingEvent>(), _ => _.Lines),
                           MakePropertyRule(new StringMaxLengthRule(), _ => _.Memo, 255),
                           MakeObjectRule(new TransactionLinesHaveNoneOrOneThresholdTaxRule(), _ => _.Lines),
                           MakeObjectRule(new TransactionLinesBalancedRule<IGeneralAccountingEvent>(), _ => _.Lines),
                           MakeObjectRule(new TransactionLinesCreditDebitRequiredRule(), _ => _.Lines),
                           MakeObjectRule(new FinancialYearEditableRule(), _ => ((ISAPIGeneralAccountingEvent)_).IsFinanciallyEditable),
                       };
                #endregion
            }
        }
    }
}
