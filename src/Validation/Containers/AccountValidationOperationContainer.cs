/*
 * Builds the set of validation operations run against an account by pairing each rule instance
 * with a lambda that selects the account member the rule concerns. Each entry comes from one of
 * two base-container helpers, MakePropertyRule or MakeObjectRule, and some calls pass extra
 * arguments such as a number, a validation code or a severity. The getter of ValidationOperations
 * returns a freshly built array on every read, so no rule instance is cached or shared between
 * reads. Several entries target the same member, such as ForeignCurrencyId, OpeningBalance,
 * SubType or IsHeader, each as a separate operation.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using Account = VALNEVIK.Huxley.BusinessLayer.Entities.Account;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    /// <summary>
    /// Fixes the container's type argument to IAccount, so every selector lambda below receives the
    /// interface type; only the last three entries reach past it to the concrete business-layer
    /// Account through a cast.
    /// </summary>
    public class AccountValidationOperationContainer : ValidationOperationContainer<IAccount>
    {
        /// <summary>
        /// Each read constructs a new array and new rule objects, so a caller that enumerates this
        /// property twice gets two distinct sets of rule instances rather than the same ones.
        /// </summary>
        public override IEnumerable<IValidationOperation<IAccount>> ValidationOperations
        {
            get
            {
                // Entries fall into three kinds. Two property rules on SubType and AccountType
                // compare the enum against its None value and carry the ValidationCodes entry to
                // report. Others pass a trailing number to the rule with the selected member, for
                // example 60 for AccountName, 9 for AccountantLinkCode, 255 for
                // AccountDescription, 10 for Identifier, 4 for the header level rule and 2 for
                // OpeningBalance precision. The two Severity.Warning entries pass null as the
                // third argument only to reach the severity parameter positionally. The final
                // three selectors cast to Account to read ParentPtr, which throws
                // InvalidCastException if the validated object is any other IAccount
                // implementation.
                return new IValidationOperation<IAccount>[]
                           {
                               MakeObjectRule(new AccountHeaderDetailChangeForProfitSplitRule(), _ => _.IsHeader),
                               MakePropertyRule(new EnumUnequalRule(), _ => _.SubType, SubAccountType.None, ValidationCodes.AccountSubTypeMustBeSet),
                               MakePropertyRule(new EnumUnequalRule(), _ => _.AccountType, AccountType.None, ValidationCodes.AccountTypeMustBeSet),
                               MakeObjectRule(new AccountIdentifierIsUniqueRule(), _ => _.Identifier),
                               MakeObjectRule(new AccountNonAlphaNumericIdentifierFormatRule(), _ => _.Identifier),
                               MakePropertyRule(new AccountAlphaNumericIdentifierFormatRule(), _ => _.Identifier, 10),
                               MakePropertyRule(new StringMaxLengthRule(), _ => _.AccountName, 60),
                               MakePropertyRule(new StringMaxLengthRule(), _ => _.AccountantLinkCode, 9),
                               MakePropertyRule(new StringMaxLengthRule(), _ => _.AccountDescription, 255),
                               MakeObjectRule(new AccountTaxCodeSetRule(), _ => _.TaxCodeId),
                               MakeObjectRule(new AccountCurrencyAllowedRule(), _ => _.ForeignCurrencyId),
                               MakeObjectRule(new AccountCantChangeCurrencyIfLinkedAccountRule(), _ => _.ForeignCurrencyId),
                               MakeObjectRule(new AccountCantChangeCurrencyIfLinkedTaxCodeRule(), _ => _.ForeignCurrencyId),
                               MakeObjectRule(new AccountCantChangeCurrencyIfLinkedTransactionRule(), _ => _.ForeignCurrencyId),
                               MakeObjectRule(new AccountCantChangeCurrencyIfLinkedCashTemplateRule(), _ => _.ForeignCurrencyId),
                               MakeObjectRule(new AccountOpeningBalanceRule(), _ => _.OpeningBalance),
                               MakeObjectRule(new AccountOpeningBalanceCurrentEarningsRule(), _ => _.OpeningBalance),
                               MakeObjectRule(new AccountIsVisiblePropertyChangedRule(), _ => _.IsVisible),
                               MakeObjectRule(new AccountOpeningBalanceHistoricalBalancingRule(), _ => _.OpeningBalance),
                               MakeObjectRule(new AccountHeaderLinkedTaxCodeRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedTransactionsRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedPurchaseQuoteTemplateRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedPurchaseOrderTemplateRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedSaleOrderTemplateRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedSaleQuoteTemplateRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedEventTemplateRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedInventoryRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderCurrentBalanceRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedCustomerSellingDetailsRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedSupplierBuyingDetailsRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedEmployeePayrollDetailRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedJobBudgetRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLinkedJobBalanceRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderIsLinkedAccountRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderBudgetsRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderRegisterValuesRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderLevelRule(), _ => _.IsHeader, 4),
                               MakeObjectRule(new AccountHeaderLinkedTimeBillingActivityRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountHeaderCannotChangeRule(), _ => _.IsHeader),
                               MakeObjectRule(new AccountBankCreditSubTypeToHeaderRule(), _ => _.IsHeader, null, Severity.Warning),
                               MakeObjectRule(new AccountLevelRule(), _ => _.Level),
                               MakeObjectRule(new AccountBankCreditSubTypeIfLinkedCashTemplateRule(), _ => _.SubType),
                               MakeObjectRule(new AccountBankCreditSubTypeIfLinkedTransactionRule(), _ => _.SubType),
                               MakeObjectRule(new AccountBankCreditSubTypeWasBankorCreditWarningRule(), _ => _.SubType, null, Severity.Warning),
                               MakeObjectRule(new AccountMinLevelRule(), _ => _.Level),
                               MakeObjectRule(new AccountMaxLevelRule(), _ => _.Level),
                               MakeObjectRule(new AccountLinkedToPayrollCategoryRule(), _ => _.IsHeader),
                               MakePropertyRule(new AccountOpeningBalancePrecisionRule(), _ => _.OpeningBalance, 2),
                               MakeObjectRule(new AccountSubtypeChangeOnLinkedBankRule(), _ => _.SubType),
                               MakeObjectRule(new AccountSubtypeChangeOnLinkedRule(), _ => _.SubType),
                               MakeObjectRule(new AccountIsNotParentRule(), _ => ((Account) _).ParentPtr),
                               MakeObjectRule(new AccountDoesNotHaveParentRule(), _ => ((Account) _).ParentPtr),
                               MakeObjectRule(new AccountParentAlphaNumericRule(), _ => ((Account) _).ParentPtr)
                           };
            }
        }
    }
}
