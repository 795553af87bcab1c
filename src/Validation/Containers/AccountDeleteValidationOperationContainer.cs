/*
 * Gathers the checks that must run against an account when it is deleted. The ValidationOperations
 * getter returns a single array that combines one property check on the account's Level with many
 * object checks, and each object check receives the whole account. Each check pairs a rule
 * instance with a selector, and is wrapped by the MakePropertyRule or MakeObjectRule helper
 * inherited from the generic base container.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Containers
{
    #region Using Directives

    using System.Collections.Generic;
    using Huxley.API.Entities;
    using Huxley.API.Operations;

    #endregion

    /// <summary>
    /// Binds the generic container to IAccount, so every selector in the list takes an IAccount and
    /// every rule is applied to the account being deleted.
    /// </summary>
    public class AccountDeleteValidationOperationContainer : ValidationOperationContainer<IAccount>
    {
        /// <summary>
        /// Any consumer that reads this property gets every delete check in one sequence, in the
        /// order the array lists them; to add a new delete check, add an element to the array.
        /// </summary>
        public override IEnumerable<IValidationOperation<IAccount>> ValidationOperations
        {
            get
            {
                // A new array and new rule objects are built on each read, so no rule instance is
                // shared between two reads. The first element hands only Level, together with the
                // literal 1, to the property helper. Every later element uses the identity
                // selector, so each object rule sees the full account and can inspect whatever it
                // needs.
                return new IValidationOperation<IAccount>[]
                           {
                               MakePropertyRule(new AccountDeleteLevelRule(), @_ => @_.Level, 1), 
                               MakeObjectRule(new AccountDeleteLinkedSaleOrPurchaseRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteHasLinkedJournalTransactionRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedEventTemplateRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedPurchaseOrderTemplateRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedPurchaseQuoteTemplateRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedSaleOrderTemplateRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedSaleQuoteTemplateRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedTaxCodeRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteDefaultAccountRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedCustomerSellingDetailsRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedEmployeePayrollDetailRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedSupplierBuyingDetailsRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteHasLinkedJobBalanceRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteHasLinkedJobBudgetRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteHasLinkedJobRegisterRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteHasNonZeroAccountBudgetsRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedInventoryRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedToPayrollCategoryRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteCurrentBalanceValuesRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteRegisterValuesRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteLinkedTimeBillingActivityRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteReferencedByBankFeedAccountsRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteBankFeedByAllocationRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteBankFeedByAccountRule(), @_ => @_),
                               MakeObjectRule(new AccountDeleteProfitSplitLinkRule(), @_ => @_)
                           };
            }
        }
    }
}
