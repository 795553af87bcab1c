/*
 * Queues balance and register changes as child operations on a business operation tree whenever an
 * amount is posted to an account. The changes are applied to the account and then to each parent
 * up its chain. Each account's change is signed by comparing its credit or debit nature with the
 * side being posted. UpdateAccountFinancialInfo combines current balance and per-period register
 * updates, and for profit-and-loss accounts repeats them on the retained earnings account named in
 * the default account settings. OnOpeningBalanceUpdate pushes an opening balance to an account and
 * its ancestors, then offsets it in the current earnings and historical balancing accounts.
 * Accounts and settings are read from the context.
 */
using System;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Mathematics;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class AccountFinancialService : IAccountFinancialService
    {
        /// <summary>
        /// Account Id
        /// Year
        /// Month
        /// Debit Amount
        /// Credit Amount
        /// </summary>
        /// <param name="context"></param>
        /// <param name="accountSummary"></param>
        /// <param name="amount"></param>
        /// <param name="updateProfitAndLossAccountBalances"></param>
        public void UpdateAccountFinancialInfo(
            Tree<IBusinessOperation> context,
            IAccountProjection accountSummary,
            decimal amount,
            decimal? amountForeign,
            int? currencyId,
            bool isCreditAmount,
            DateTime eventDate,
            bool is13Period,
            bool updateProfitAndLossAccountBalances,
            decimal? unitCount)
        {
            // The current balance of a balance-sheet account is updated on every call, but a
            // profit-and-loss account's only when the caller sets the flag. The register call
            // below runs in both cases.
            if (updateProfitAndLossAccountBalances || !accountSummary.IsProfitAndLossAccount)
            {
                // pushChangeToTop is true here, so every ancestor of the account gets its own
                // signed balance operation as well.
                AddToAccountCurrentBalance(context, accountSummary, amount, amountForeign, currencyId, isCreditAmount, true);
            }

            // Register rows are keyed by the event's year and month and also roll up through the
            // parent chain.
            SetRegister(context, accountSummary, eventDate, amount, isCreditAmount, is13Period, unitCount);

            // Profit-and-loss postings are mirrored into the retained earnings account so that
            // equity stays in step with income and expense.
            if (accountSummary != null && accountSummary.IsProfitAndLossAccount)
            {
                // A ledger with no retained earnings setting, or a setting with no account id,
                // returns quietly.
                IDefaultAccountSettingProjection retainedEarningClosingAccountSetting;
                context.GetDefaultAccountSettings().TryGetValue(DefaultAccountSettingType.RetainedEarnings, out retainedEarningClosingAccountSetting);

                if (retainedEarningClosingAccountSetting == null || !retainedEarningClosingAccountSetting.AccountId.HasValue)
                {
                    return;
                }

                // This uses the indexer rather than TryGetValue, so the configured account is
                // expected to be present in the context's accounts.
                var retainedEarningClosingAccount = context.GetAccounts()[retainedEarningClosingAccountSetting.AccountId.Value];
                // currencyId is passed as null, so only the base amount reaches retained earnings;
                // the foreign currency branch needs both a currency and a foreign amount.
                AddToAccountCurrentBalance(context, retainedEarningClosingAccount, amount, amountForeign, null, isCreditAmount, true);
                // The retained earnings register goes to the same period column as the posting.
                SetRegister(context, retainedEarningClosingAccount, eventDate, amount, isCreditAmount, is13Period, unitCount: null);
            }
        }

        /// <summary>
        /// Adds the amount to the account's current balance
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="accountSummary">The account.</param>
        /// <param name="amount">The amount.</param>
        public void AddToAccountCurrentBalance(
            Tree<IBusinessOperation> context,
            IAccountProjection accountSummary,
            decimal amount,
            decimal? amountForeign,
            int? currencyId,
            bool isCreditAmount,
            bool pushChangeToTop)
        {
            // The loop variable starts at the given account and climbs to its parents when
            // pushChangeToTop is set.
            var changeProcessingAccount = accountSummary;

            // A null account adds no operations.
            if (changeProcessingAccount == null)
            {
                return;
            }

            var accounts = context.GetAccounts();
            do
            {
                // The amount keeps its sign when the account's nature matches the posting side and
                // is negated otherwise. For example, a credit of 100 gives +100 on a credit-nature
                // account and -100 on a debit-nature parent.
                var amountToAdd = changeProcessingAccount.IsCredit == isCreditAmount ? amount : -amount;

                // An account with Id 0 gets no base balance operation, but the foreign currency
                // steps below still run for it.
                if(changeProcessingAccount.Id != 0)
                    context.AddChild(new AccountBalanceUpdateBusinessOperation(changeProcessingAccount.Id, amountToAdd));

                // Foreign currency work happens only when both a currency id and a foreign amount
                // are supplied.
                if (currencyId.HasValue && amountForeign.HasValue)
                {
                    var changeProcessingAccountId = changeProcessingAccount.Id;
                    // The foreign amount follows the same sign rule as the base amount.
                    var amountForForeignCurrency = changeProcessingAccount.IsCredit == isCreditAmount ? amountForeign.Value : -amountForeign.Value;

                    // An account held in a foreign currency has its foreign balance updated
                    // directly.
                    if (changeProcessingAccount.IsForeignCurrency())
                    {
                        context.AddChild(new AccountBalanceUpdateForeignBusinessOperation(changeProcessingAccountId, amountForForeignCurrency));
                    }
                    else
                    {
                        // For base-currency accounts, only the accounts named by the Australian
                        // dollar and non-representable currency settings get a per-currency
                        // foreign balance entry. A setting with no account id is compared as 0.
                        var australianDollarAccountSetting = context.GetDefaultAccountSettings().Values.SingleOrDefault(a => a.SettingType == DefaultAccountSettingType.AustralianDollar);
                        var nonRepresentableCurrencyAccountSetting = context.GetDefaultAccountSettings().Values.SingleOrDefault(a => a.SettingType == DefaultAccountSettingType.NonRepresentableCurrency);

                        //Dr Non-representable currency account
                        //Cr Australian Dollars account
                        if((nonRepresentableCurrencyAccountSetting != null) && (changeProcessingAccountId == nonRepresentableCurrencyAccountSetting.AccountId.GetValueOrDefault(defaultValue: 0)) ||
                            (australianDollarAccountSetting != null) && (changeProcessingAccountId == australianDollarAccountSetting.AccountId.GetValueOrDefault(defaultValue: 0)))
                        {
                            // This single operation carries the currency, the signed foreign
                            // amount and the signed base amount together.
                            context.AddChild(
                            new AccountBalanceForeignUpdateCurrentBalanceForeignBusinessOperation(
                                changeProcessingAccountId,
                                currencyId.Value,
                                amountForForeignCurrency,
                                amountToAdd));
                        }
                    }
                }

                // When pushChangeToTop is false, the loop handles only the starting account.
                if (!pushChangeToTop) break;
                if (!changeProcessingAccount.ParentAccountId.HasValue) break;
                // The parent is looked up with the indexer, and the loop ends at an account that
                // has no parent.
                changeProcessingAccount = accounts[changeProcessingAccount.ParentAccountId.Value];

            } while (changeProcessingAccount != null);
        }

        /// <summary>
        /// Sets the register.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="accountSummary">The account.</param>
        /// <param name="date">The event date, year and month is used</param>
        /// <param name="amount">The amount.</param>
        /// <param name="isCreditAmount">if set to <c>true</c> [is credit amount].</param>
        private static void SetRegister(
            Tree<IBusinessOperation> context,
            IAccountProjection accountSummary,
            DateTime date,
            decimal amount,
            bool isCreditAmount,
            bool is13Period,
            decimal? unitCount)
        {
            // A null account adds no register operations.
            if (accountSummary == null)
            {
                return;
            }

            var changeProcessingAccount = accountSummary;
            var accounts = context.GetAccounts();

            do
            {
                //Calculate the amount to be added (take into consideration if the amount is a credit or debit.)
                var amountToAdd = changeProcessingAccount.IsCredit == isCreditAmount ? amount : -amount;
                // The register has two columns. For example, a 13th-period posting of 100 writes 0
                // to the month column and 100 to the 13th-period column, and a normal posting
                // writes the reverse. Unlike the balance update, this always climbs the whole
                // parent chain.
                context.AddChild(new AccountRegisterUpdateBusinessOperation(changeProcessingAccount.Id, date.Year, date.Month, is13Period ? 0.0m : amountToAdd, is13Period ? amountToAdd : 0.0m, unitCount));

                // The climb stops at the top-level account.
                if (!changeProcessingAccount.ParentAccountId.HasValue) break;
                changeProcessingAccount = accounts[changeProcessingAccount.ParentAccountId.Value];

            } while (changeProcessingAccount != null);
        }

        /// <summary>
        /// Opening balance changes are treated as postings on the account's own side, so the
        /// account itself always receives +amount while parents of the opposite nature receive
        /// -amount.
        /// </summary>
        public void OnOpeningBalanceUpdate(Tree<IBusinessOperation> context, IAccount account, decimal amount, decimal amountForeign, bool pushChangeToTop)
        {
            // Use JalviBexDynamicType for ease of usage
            IAccountProjection accountSummary = JalviBex.Dynamic.JalviBexDynamicType<IAccountProjection>.NewInstance();
            // Only these four fields are copied into the projection; the profit-and-loss check
            // below reads the flag from account directly.
            accountSummary.Id = account.Id;
            accountSummary.IsCredit = account.IsCredit;
            accountSummary.ParentAccountId = account.ParentAccountId;
            accountSummary.ForeignCurrencyId = account.ForeignCurrencyId;

            // The account's own foreign currency id is passed, so foreign operations are queued
            // only when that id is set.
            this.AddToAccountCurrentBalance(context, accountSummary, amount, amountForeign, account.ForeignCurrencyId, account.IsCredit, pushChangeToTop);

            // Only the ancestors' opening balances are queued here; the account's own opening
            // balance gets no operation from this method.
            if (pushChangeToTop)
            {
                this.AddToParentOpeningBalance(context, accountSummary, amount, account.IsCredit, pushChangeToTop);
            }

            if (account.IsProfitAndLossAccount)
            {
                // This may be null when no retained earnings account is configured; the current
                // earnings step is then skipped.
                var currentEarningsAccount = GetEquityAccountCurrentEarnings(context);
                if (currentEarningsAccount != null)
                {
                    // A null foreign amount keeps current earnings to a base-currency change only.
                    AddToAccountCurrentBalance(context, currentEarningsAccount, amount, null, currentEarningsAccount.ForeignCurrencyId, account.IsCredit, pushChangeToTop);
                    // The conversion opening balance of current earnings is +amount for a
                    // credit-nature account and -amount otherwise. For example, a debit expense of
                    // 50 gives -50.
                    if (account.IsCredit)
                    {
                        context.AddChild(new AccountUpdateConversionOpeningBalanceBusinessOperation(currentEarningsAccount.Id, amount));
                    }
                    else
                    {
                        context.AddChild(new AccountUpdateConversionOpeningBalanceBusinessOperation(currentEarningsAccount.Id, -amount));
                    }
                }
            }

            // The historical balancing account takes the opposite side of the opening balance,
            // which keeps the conversion entries in balance.
            var historicalBalance = GetEquityHistoricalBalancing(context);

            //if conversion balancing account
            if (historicalBalance != null)
            {
                // The posting side is inverted with !account.IsCredit, so this is the offsetting
                // entry.
                AddToAccountCurrentBalance(context, historicalBalance, amount, null, historicalBalance.ForeignCurrencyId, !account.IsCredit, pushChangeToTop);
                // The sign here is the reverse of the current earnings entry: a credit account
                // gives -amount and a debit account gives +amount.
                if (account.IsCredit)
                {
                    context.AddChild(new AccountUpdateConversionOpeningBalanceBusinessOperation(historicalBalance.Id, -amount));
                }
                else
                {
                    context.AddChild(new AccountUpdateConversionOpeningBalanceBusinessOperation(historicalBalance.Id, amount));
                }
            }
        }

        /// <summary>
        /// Adds to account's parent opening balance.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="account">The account.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="isCreditAmount">if set to <c>true</c> [is increase balance].</param>
        /// <param name="pushChangeToTop">if set to <c>true</c> [push change to top].</param>
        public void AddToParentOpeningBalance(Tree<IBusinessOperation> context, IAccountProjection account, decimal amount, bool isCreditAmount, bool pushChangeToTop)
        {
            // An account with no parent adds nothing.
            if (account.ParentAccountId.HasValue)
            {
                var accounts = context.GetAccounts();

                IAccountProjection parentAccount;
                accounts.TryGetValue(account.ParentAccountId.Value, out parentAccount);

                if (parentAccount != null)
                {
                    if (pushChangeToTop)
                    {
                        // The recursion runs before the parent's own operation is added, so the
                        // operations are queued from the top-most ancestor down to the immediate
                        // parent. Without pushChangeToTop, only the immediate parent is updated.
                        this.AddToParentOpeningBalance(context, parentAccount, amount, isCreditAmount, pushChangeToTop);
                    }

                    this.AddToOpenBalance(context, parentAccount, amount, isCreditAmount);
                }
                else
                {
                    // A parent id that is missing from the context's accounts stops processing
                    // with a record-not-found error.
                    throw new HuxleyDataException(ExceptionCodes.RecordNotFound, "Parent Account Not Found", account.ParentAccountId);
                }
            }
        }

        private void AddToOpenBalance(Tree<IBusinessOperation> context, IAccountProjection account, decimal amount, bool isCreditAmount)
        {
            // The amount keeps its sign when the account's nature matches the posting side. For
            // example, a debit of 30 gives +30 on a debit-nature account and -30 on a
            // credit-nature one.
            if ((account.IsCredit && isCreditAmount) || (!account.IsCredit && !isCreditAmount))
            {
                context.AddChild(new AccountUpdateConversionOpeningBalanceBusinessOperation(account.Id, amount));
            }
            else
            {
                context.AddChild(new AccountUpdateConversionOpeningBalanceBusinessOperation(account.Id, -amount));
            }
        }

        /// <summary>
        /// This returns null when the retained earnings setting is absent, has no account id, or
        /// names an account that is not in the context.
        /// </summary>
        private IAccountProjection GetEquityAccountCurrentEarnings(Tree<IBusinessOperation> context)
        {
            // get ledger's retained earnings account

            var settingByType = context.GetDefaultAccountSettings();

            IDefaultAccountSettingProjection equityAccountSetting;

            settingByType.TryGetValue(DefaultAccountSettingType.RetainedEarnings, out equityAccountSetting);

            if (equityAccountSetting != null)
            {
                if (equityAccountSetting.AccountId.HasValue)
                {
                    var equityAccountId = equityAccountSetting.AccountId.Value;

                    var accountsById = context.GetAccounts();
                    IAccountProjection currentEarningsAccount;
                    accountsById.TryGetValue(equityAccountId, out currentEarningsAccount);

                    return currentEarningsAccount;
                }
            }

            return null;
        }

        /// <summary>
        /// This returns null under the same three conditions as the current earnings lookup, using
        /// the historical balancing setting instead.
        /// </summary>
        private IAccountProjection GetEquityHistoricalBalancing(Tree<IBusinessOperation> context)
        {
            // get ledger's historic balancing account
            var settingByType = context.GetDefaultAccountSettings();

            IDefaultAccountSettingProjection equityAccountSetting;

            settingByType.TryGetValue(DefaultAccountSettingType.HistoricalBalancing, out equityAccountSetting);

            if (equityAccountSetting != null)
            {
                if (equityAccountSetting.AccountId.HasValue)
                {
                    var equityAccountId = equityAccountSetting.AccountId.Value;
                    var accountsById = context.GetAccounts();
                    IAccountProjection conversionBalancingAccount;
                    accountsById.TryGetValue(equityAccountId, out conversionBalancingAccount);

                    return conversionBalancingAccount;
                }
            }

            return null;
        }
    }
}
