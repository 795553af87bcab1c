/*
 * Declares the validation checks for a cash receipt event as one list of operations. Property
 * rules check a single member, such as text length, spacing, whether a referenced category,
 * account or card exists, and whether the date is set and valid. Object rules take the whole
 * event, with a selector naming the member they report on, and cover currency, lock periods,
 * financial years, reversals and connected events.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    /// <summary>
    /// Supplies only the rule list; how and when the rules run is left to the inherited
    /// ValidationOperationContainer for ISAPICashReceiptEvent.
    /// </summary>
    internal class CashReceiptEventValidationOperationContainer : ValidationOperationContainer<ISAPICashReceiptEvent>
    {
        /// <summary>
        /// Being expression-bodied, every read of this property builds a new array holding new rule
        /// instances, so callers never share rule objects between reads. The trailing argument in
        /// some entries either sets a rule's limit, such as 13 characters for EventId and 255 for
        /// Memo, or supplies the ValidationCodes value that rule reports. Only three entries name a
        /// severity outright: the void transaction check and the 13-period date check as Warning,
        /// and the one-LCT-line check as Message. EventId has three separate entries, so a single
        /// value can fail its length and both spacing checks at once.
        /// </summary>
        public override IEnumerable<IValidationOperation<ISAPICashReceiptEvent>> ValidationOperations =>
            new IValidationOperation<ISAPICashReceiptEvent>[]
            {
                MakePropertyRule(new StringMaxLengthRule(), @_ => @_.EventId, 13),
                MakePropertyRule(new StringNoLeadingSpacesRule(), @_ => @_.EventId),
                MakePropertyRule(new StringNoTrailingSpacesRule(), @_ => @_.EventId),
                MakePropertyRule(new CategoryExistsRule(), @_ => @_.CategoryId),
                MakeObjectRule(new CategoryRequiredRule<ISAPICashReceiptEvent>(), @_ => @_.CategoryId),
                MakeObjectRule(new ForeignCurrencyRule<ISAPICashReceiptEvent>(), @_ => @_.ForeignCurrencyId),
                MakeObjectRule(new BankReconciliationChangedRule<ISAPICashReceiptEvent>(), @_ => @_.Id),
                MakeObjectRule(new ForeignCurrencyOnlyZeroRateTaxAllowedRule<ISAPICashReceiptEvent>(), @_ => @_.Lines),
                MakePropertyRule(new DateTimeNotDefaultRule(), @_ => @_.DateOccurred),
                MakePropertyRule(new DateTimeInvalidRule(), @_ => @_.DateOccurred),
                MakeObjectRule(new DateOccurredBeforeConversionMonthRule<ISAPICashReceiptEvent>(), @_ => @_.DateOccurred),
                MakeObjectRule(new DateOccurredInLockPeriodRule<ISAPICashReceiptEvent>(), @_ => @_.DateOccurred),
                MakeObjectRule(new DateOccurredBeforeFinancialYearRule<ISAPICashReceiptEvent>(), @_ => @_.DateOccurred),
                MakeObjectRule(new DateOccurredOnOrAfterConversionMonthRule<ISAPICashReceiptEvent>(), @_ => @_.DateOccurred),
                MakePropertyRule(new StringMaxLengthRule(), @_ => @_.Memo, 255),
                MakePropertyRule(
                    new AccountExistsRule(),
                    _ => _.AccountId,
                    ValidationCodes.ValidationReceiptSpendMoneyAccountNonNegative),
                MakePropertyRule(
                    new AccountIsPostableRule(),
                    _ => _.AccountId,
                    ValidationCodes.ValidationReceiptSpendMoneyAccountNotInvalid),
                MakeObjectRule(new VoidTransactionRule<ISAPICashReceiptEvent>(), _ => _.Amount, severity: Severity.Warning),
                MakePropertyRule(
                    new CardExistsRule(),
                    _ => _.CardId,
                    ValidationCodes.ValidationReceiptSpendMoneyTransactionCardNonNegative),
                MakePropertyRule(new AccountIsCashAccountRule(), @_ => @_.AccountId),
                MakeObjectRule(new CustomerHasSalesRule<ISAPICashReceiptEvent>(), @_ => @_.CardId),
                MakeObjectRule(new SupplierHasPurchasesRule<ISAPICashReceiptEvent>(), @_ => @_.CardId),
                MakeObjectRule(new DateOccurredIs13PeriodChangedRule<ISAPICashReceiptEvent>(), @_ => @_.DateOccurred, severity: Severity.Warning),
                MakeObjectRule(new OnlyOneLCTEventLinesRule(), @_ => @_.Lines, severity: Severity.Message),
                MakeObjectRule(new BusinessEventHasBothReversalsAndConnectedBusinessEventRule<ISAPICashReceiptEvent>(), @_ => @_.ConnectedBusinessEventId),
                MakeObjectRule(new BusinessEventExistsAndIsSameTypeRule<ISAPICashReceiptEvent>(), @_ => @_.ConnectedBusinessEventId),
                MakeObjectRule(new OriginalConnectedBusinessEventHasReversalsRule<ISAPICashReceiptEvent>(), @_ => @_.ConnectedBusinessEventId),
                MakeObjectRule(new OriginalReversalBusinessEventHasConnectedEventsRule<ISAPICashReceiptEvent>(), @_ => @_.ReversalBusinessEventId),
            };
    }
}
