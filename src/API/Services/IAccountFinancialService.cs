using System;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Core.Exceptions;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// This service handles any management and updating of the financial status of accounts.  It is 
	/// also used for reversing accounts balances, when events are removed.  
	/// 
	/// Backup must retain these numbers in case of corruption, as we can 
	/// use them to reconstruct the balances after recon, if required. 
	/// 
	/// Moved into its own service for readability, after it became a direct
	/// contributor to many balance updates across several system objects
	/// (jobs, accounts, cards, etc).
	/// 
	/// </summary>
	public interface IAccountFinancialService
    {
        /// <summary>
        /// Updates all tree context balances for account with the amount. This amount could be debit or credit
        /// AccountSummary.SignReverse holds the minus sign but we need to add or substract from its balance depending
        /// on the transaction. 
        /// </summary>
        /// <param name="context">
        ///     The context.
        /// </param>
        /// <param name="accountSummary">
        ///     THe account Summary.
        /// </param>
        /// <param name="amount">
        ///     The amount (always positive).
        /// </param>
        /// <param name="amountForeign">
        ///     The amount in the foreign currency of the account (always positive).
        /// </param>
        /// <param name="currencyId">
        ///     The currency id.
        /// </param>
        /// <param name="isCreditAmount">
        /// The is credit amount.
        /// </param>
        /// <param name="eventDate">
        /// The event date.
        /// </param>
        /// <param name="is13Period">
        /// The is 13 period.
        /// </param>
        /// <param name="updateProfitAndLossAccountBalances">
        /// This flag is used to describe whether we should update profit & losses account type balances for "end of year process" event.
        /// For more information see WEB-47344.
        /// </param>
        /// <param name="unitCount">
        /// The unit count.
        /// </param>
        /// <exception cref="FatalApplicationException">
        ///     The exceptions thrown by this method will only be caused by an internal error in Huxley.
        ///     No validation errors will occur.
        /// </exception>
        void UpdateAccountFinancialInfo(Tree<IBusinessOperation> context, IAccountProjection accountSummary, decimal amount, decimal? amountForeign, int? currencyId, bool isCreditAmount, DateTime eventDate, bool is13Period, bool updateProfitAndLossAccountBalances, decimal? unitCount);
        /// <summary>
        /// Applies an opening balance change to the account. When pushChangeToTop is set, the
        /// change is also carried up to the parent accounts, so a caller that already walks the
        /// hierarchy itself should pass false to avoid counting it twice.
        /// </summary>
        void OnOpeningBalanceUpdate(Tree<IBusinessOperation> context, IAccount account, decimal amount, decimal amountForeign, bool pushChangeToTop);
        /// <summary>
        /// Adds to the account's current balance, with isCreditAmount deciding the direction
        /// because the amount is passed as a positive value. The foreign amount and currency id are
        /// nullable for accounts with no foreign currency involved.
        /// </summary>
        void AddToAccountCurrentBalance(Tree<IBusinessOperation> context, IAccountProjection accountSummary, decimal amount, decimal? amountForeign, int? currencyId, bool isCreditAmount, bool pushChangeToTop);
        /// <summary>
        /// Adds to the opening balance of the parent of the given account projection. The direction
        /// again comes from isCreditAmount, and pushChangeToTop controls whether the change
        /// continues further up the hierarchy.
        /// </summary>
        void AddToParentOpeningBalance(Tree<IBusinessOperation> context, IAccountProjection account, decimal amount, bool isCreditAmount, bool pushChangeToTop);
    }
}
