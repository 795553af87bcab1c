using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    /// <summary>
    /// Used to store the validation operations that relate to <see cref="ISAPICashPaymentEvent"/> events. These can be
    /// cash payment events of all types (e.g. BillPay, CashPayment, etc).
    /// NOTE: If you add to this class, please keep to the code convention of separating similar methods with a blank line.
    /// </summary>
    internal class CashPaymentEventValidationOperationContainer : ValidationOperationContainer<ISAPICashPaymentEvent>
    {
        // ORDER DOES MATTER!

        /// <summary>
        /// The validation operations that make up this validation container.
        /// </summary>
        public override IEnumerable<IValidationOperation<ISAPICashPaymentEvent>> ValidationOperations =>
            new IValidationOperation<ISAPICashPaymentEvent>[]
            {
                // The following rules are specific to CashPaymentEvents;

                MakePropertyRule(new AccountExistsRule(),
                    _ => _.AccountId,
                    ValidationCodes.CashPaymentEvent_AccountExists_Error),

                MakePropertyRule(new AccountIsCashAccountRule(),
                    _ => _.AccountId),

                MakePropertyRule(new ValueNotNullRule<int?>(),
                    _ => _.AccountId,
                    ValidationCodes.CashPaymentEventMustHaveAccount_Error),

                MakeObjectRule(new CashPaymentEventCustomerCardValidForAccountRule(),
                    _ => _.AccountId,
                    ValidationCodes.CashPaymentEventCustomerCardAccountValidationMustBeDebitAccount_Error),

                MakeObjectRule(new CashPaymentEventPersonalCardValidForAccountRule(),
                    _ => _.AccountId,
                    ValidationCodes.CashPaymentEventPersonalCardAccountValidationMustBePersonalCashAccount_Error),

                MakeObjectRule(new CashPaymentElectronicPayFromAccountRule(),
                    _ => _.AccountId),

                MakePropertyRule(new StringMaxLengthRule(), _ => _.Address, 255),

                MakeObjectRule(new VoidTransactionRule<ISAPICashPaymentEvent>(), _ => _.Amount),

                MakePropertyRule(new CardExistsRule(),
                    _ => _.CardId,
                    ValidationCodes.CashPaymentEvent_CardExists_Error),

                MakeObjectRule(new CashPaymentEventCustomerCardValidForAccountRule(),
                    _ => _.CardId),

                MakeObjectRule(new CashPaymentEventPersonalCardValidForAccountRule(),
                    _ => _.CardId),

                MakeObjectRule(new CustomerHasSalesRule<ISAPICashPaymentEvent>(),
                    _ => _.CardId),

                MakeObjectRule(new SupplierHasPurchasesRule<ISAPICashPaymentEvent>(),
                    _ => _.CardId),

                MakePropertyRule(new CategoryExistsRule(),
                    _ => _.CategoryId),

                MakeObjectRule(new CategoryRequiredRule<ISAPICashPaymentEvent>(),
                    _ => _.CategoryId),

                MakePropertyRule(new DateTimeInvalidRule(), _ => _.DateOccurred),

                // The following rules are common for all CashPaymentEvents, and so defined for the interface

                MakePropertyRule(new DateTimeNotDefaultRule(),
                    _ => _.DateOccurred),

                MakeObjectRule(new DateOccurredBeforeConversionMonthRule<ISAPICashPaymentEvent>(), _ => _.DateOccurred),
                MakeObjectRule(new DateOccurredBeforeFinancialYearRule<ISAPICashPaymentEvent>(), _ => _.DateOccurred),
                MakeObjectRule(new DateOccurredInLockPeriodRule<ISAPICashPaymentEvent>(), _ => _.DateOccurred),
                MakeObjectRule(new DateOccurredOnOrAfterConversionMonthRule<ISAPICashPaymentEvent>(), _ => _.DateOccurred),
                MakeObjectRule(new DateOccurredIs13PeriodChangedRule<ISAPICashPaymentEvent>(), _ => _.DateOccurred),


                MakePropertyRule(new StringMaxLengthRule(), _ => _.EventId, 13),

                // If present, verify the EventId has no leading or trailing spaces
                MakePropertyRule(new StringNoLeadingSpacesRule(), _ => _.EventId),
                MakePropertyRule(new StringNoTrailingSpacesRule(), _ => _.EventId),

                MakeObjectRule(new DuplicateChequeNumberRule<ISAPICashPaymentEvent>(), _ => _.EventId),

                MakeObjectRule(new BankReconciliationChangedRule<ISAPICashPaymentEvent>(), _ => _.Id),

                MakeObjectRule(new ElectronicCashPaymentEventLinesRule(), _ => _.Lines),

                MakeObjectRule(new ForeignCurrencyOnlyZeroRateTaxAllowedRule<ISAPICashPaymentEvent>(), _ => _.Lines),

                MakePropertyRule(new StringMaxLengthRule(), _ => _.Memo, 255),

                MakePropertyRule(new RegularExpressionMatchByRegionRule(),
                    _ => _.Text01,
                    "^([A-Z0-9\\-/*.\\s]{0,18})$",
                    "^[^\\x00-\\x1f,a-z\\r\\n]*$"),

                MakeObjectRule(new AtoEftCodeRule(),_ => _.Text01),

                MakePropertyRule(new StringMaxLengthByRegionRule(), _ => _.Text01, 18, 12),

                MakePropertyRule(new StringMaxLengthByRegionRule(), _ => _.Text02, int.MaxValue, 12),

                MakePropertyRule(new StringMaxLengthByRegionRule(), _ => _.Text03, int.MaxValue, 12),

                MakePropertyRule(new RegularExpressionMatchByRegionRule(),
                    _ => _.Text02,
                    (string)null,
                    "^[^\\x00-\\x1f,a-z\\r\\n]*$"),

                MakePropertyRule(new RegularExpressionMatchByRegionRule(),
                    _ => _.Text03,
                    (string)null,
                    "^[^\\x00-\\x1f,a-z\\r\\n]*$"),

                // withholding tax is only supported with suppliers
                // therefore we restrict the assignment of the withholding category to suppliers only
                MakeObjectRule(new TaxablePaymentOnlyAppliedToSupplierRule(),
                        _ => _.CardId),

                MakeObjectRule(new TaxablePaymentMustHaveCardAssignedRule(),
                        _ => _.CardId),

                MakePropertyRule(new AccountIsPostableRule(),
                    _ => _.AccountId,
                    ValidationCodes.CashPaymentEvent_AccountIsPostable_Error),

                MakeObjectRule(new ForeignCurrencyRule<ISAPICashPaymentEvent>(),
                    _ => _.ForeignCurrencyId),

                MakeObjectRule(new BusinessEventHasBothReversalsAndConnectedBusinessEventRule<ISAPICashPaymentEvent>(),
                    _ => _.ConnectedBusinessEventId),

                MakeObjectRule(new BusinessEventExistsAndIsSameTypeRule<ISAPICashPaymentEvent>(),
                    _ => _.ConnectedBusinessEventId),

                MakeObjectRule(new OriginalConnectedBusinessEventHasReversalsRule<ISAPICashPaymentEvent>(),
                    _ => _.ConnectedBusinessEventId),

                MakeObjectRule(new OriginalReversalBusinessEventHasConnectedEventsRule<ISAPICashPaymentEvent>(),
                    _ => _.ReversalBusinessEventId)
            };
    }
}
