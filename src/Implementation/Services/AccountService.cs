/*
 * Builds trees of pending business operations that add, change and delete chart-of-accounts
 * entries, and keeps each entry's parent, level, balances, banking details, identifier sequence
 * and registers consistent with its siblings. Each public entry point runs the inherited insert,
 * update or delete pipeline and then appends operation nodes to the context tree; nothing is
 * written directly. A company preference read from the tree's scoped values chooses between two
 * modes: in alpha-identifier mode parents and levels come from the explicit parent link, and in
 * numeric mode they are worked out from where the identifier sorts among accounts of the same
 * type. Most decisions compare an account's current values with its tracked ones (identifier,
 * parent, opening balance, sub type). Balance changes are routed to the account financial service
 * or queued as balance-update operations.
 */
using VALNEVIK.JalviBex.API.Protocol.Company;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.JalviBex.Account;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.Utilities.General;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Add, Update, Save, Delete, Read
    /// <para>Add = Add new Account</para>
    /// <para>Update = Update Account</para>
    /// <para>Save = Save to the DB</para>
    /// <para>Delete = Delete Account</para>
    /// <para>Read = Reads Account record</para>
    /// </summary>
    public class AccountService : BusinessObjectService<ISAPIAccount>, IAccountService
    {
        /// <summary>
        /// Always try to use this constant when working out an upper level above which none of our logic works.
        /// </summary>
        private const int LEVEL_MAX = 4;

        /// <inheritdoc />
        public IAccountFinancialService _accountFinancialService { get; set; }

        /// <summary>
        /// Creates the default financial service; every balance adjustment below goes through this
        /// property, so a replacement assigned afterwards is used instead.
        /// </summary>
        public AccountService()
        {
            // The property has a public setter, so callers may swap this instance before any
            // insert or update runs.
            _accountFinancialService = new AccountFinancialService();
        }

        /// <summary>
        /// Insert entry point; it returns the tree produced by the shared insert-or-update step so
        /// the caller can keep building on the same node.
        /// </summary>
        public Tree<IBusinessOperation> InsertItem(
            Tree<IBusinessOperation> context,
            ISAPIAccount aggregateRoot,
            IList<IAccountRegister> accountRegisters)
        {
            // Null is passed for the deleted item because an insert has no previous version of the
            // account.
            var updatedTree = OnInsertOrUpdateItem(context, aggregateRoot, null);
            // The account-specific customisations are appended to the tree returned above rather
            // than to the caller's original context.
            OnInsertItem(updatedTree, aggregateRoot, accountRegisters);
            return updatedTree;
        }

        /// <summary>
        /// This is the method where we do the default tree customizations in 
        /// <para>INSERT Operation</para>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="accountRoot"></param>
        /// <param name="accountRegisters"></param>
        protected void OnInsertItem(Tree<IBusinessOperation> context, ISAPIAccount accountRoot, IList<IAccountRegister> accountRegisters)
        {
            // In alpha mode the account number becomes -1; otherwise it is parsed from the
            // identifier.
            UpdateAccountNumber(context, accountRoot);

            // Numeric mode places the account from its identifier: the nearest earlier header of
            // the same type is found and walked up until its number prefix fits. If there is no
            // earlier header, the account keeps whatever parent and level it came with.
            if (!UseAlphaAccountIdentifier(context))
            {
                // we need to check if the account added is the right parent.
                var parent = GetCorrectParent(context, accountRoot);
                // A null parent leaves ParentAccountId and Level untouched; a found parent sets
                // both, and throws when the resulting level would exceed LEVEL_MAX.
                if (parent != null)
                    MoveAccountToParent(accountRoot, parent);
            }
            else if (accountRoot.ParentAccountId != null)
            {
                // alpha accounts instead we don't need this as we validate if the sub account
                // will be added to correct parent but also need to assign the right level.
                context.GetAccounts().TryGetValue(accountRoot.ParentAccountId.Value, out IAccountProjection parentAccount);
                // If the parent id is not among the context's accounts, TryGetValue leaves
                // parentAccount null and the level helper throws HuxleyDataNotFoundException, so
                // an alpha sub account must point at a loaded parent.
                accountRoot.Level = GetIncrementedLevelFromParentAccount(parentAccount);
            }

            // Only banking/financial and credit card sub types get an identifier sequence;
            // CheckBankCreditSubType and DeleteCore use the same pair of sub types.
            if (accountRoot.SubType == SubAccountType.BankingFinancial || accountRoot.SubType == SubAccountType.CreditCard)
            {
                InsertAccountIdentifierSequence(context, accountRoot);
            }

            // Banking details are synced first, then a balance record is queued whose current
            // balance starts at the opening balance, then opening-balance deltas are pushed and
            // registers saved, all before the inherited insert is appended.
            PrepareForBankDetails(context, accountRoot);
            InsertAccountBalance(context, accountRoot);
            CheckOpeningBalance(context, accountRoot);
            SaveAccountRegisters(context, accountRoot, accountRegisters);

            // default to add call.
            base.OnInsertItem(context, accountRoot);
        }

        /// <summary>
        /// Update entry point; every operation for the edit is gathered under one
        /// EditAggregateBusinessOperation node, and that node, not the caller's context, is
        /// returned.
        /// </summary>
        public Tree<IBusinessOperation> UpdateItem(
            Tree<IBusinessOperation> context,
            ISAPIAccount updatedAggregateRoot,
            ISAPIAccount deletedAggregateRoot,
            IList<IAccountRegister> accountRegisters)
        {
            // Creating the child first means all three steps below append their operations beneath
            // this edit node.
            var editUpdateTree = context.AddChild(new EditAggregateBusinessOperation());
            // The shared delete-or-update and insert-or-update steps run before the
            // account-specific handling in OnUpdateItem, in that order.
            OnDeleteOrUpdateItem(editUpdateTree, updatedAggregateRoot, deletedAggregateRoot);
            OnInsertOrUpdateItem(editUpdateTree, updatedAggregateRoot, deletedAggregateRoot);
            OnUpdateItem(editUpdateTree, updatedAggregateRoot, deletedAggregateRoot, accountRegisters);
            return editUpdateTree;
        }

        /// <summary>
        /// This is the method where we do the default tree customizations in Edit pipeline
        /// i.e. <para>UPDATE Operation</para>
        /// </summary>
        /// <param name="context"></param>
        /// <param name="updateAccountItem"></param>
        /// <param name="deleteAccountItem"></param>
        protected void OnUpdateItem(Tree<IBusinessOperation> context, ISAPIAccount updateAccountItem, ISAPIAccount deleteAccountItem, IList<IAccountRegister> accountRegisters)
        {
            // Alpha mode follows the explicit parent link for balances and then recomputes levels;
            // numeric mode re-places the account when its identifier changed and handles
            // header-to-detail switches.
            if (UseAlphaAccountIdentifier(context))
            {
                UpdateAlphaIdentifierAccountBalances(context, updateAccountItem);
                AssignLevel(context, updateAccountItem);
            }
            else
            {
                // Runs before CheckOpeningBalance, so moving the account between parents is queued
                // before the opening-balance delta is pushed.
                UpdateAccountBalances(context, updateAccountItem);
                CheckOpeningBalance(context, updateAccountItem);
                // Applies only when the account was switched from a header, in which case its
                // children are handed to its parent.
                CheckIsHeader(context, updateAccountItem);
            }

            PrepareForBankDetails(context, updateAccountItem);
            // The account number is recomputed on every update, so a changed identifier also
            // changes the numeric account number.
            UpdateAccountNumber(context, updateAccountItem);
            // Adds or removes the identifier sequence when the sub type moves into or out of the
            // banking/credit card pair.
            CheckBankCreditSubType(context, updateAccountItem);
            SaveAccountRegisters(context, updateAccountItem, accountRegisters);

            // add update operation.
            base.OnUpdateItem(context, updateAccountItem, deleteAccountItem);
        }

        /// <summary>
        /// The functions that does the handling of banking details that is attached to the account.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        private void PrepareForBankDetails(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // Only the first attached bank detail is used; account must be the concrete Account
            // type or the cast throws InvalidCastException.
            AccountBankDetail accountBankDetail = ((Account)account).AccountBankDetail.FirstOrDefault();

            // Four cases follow: neither side has details, so nothing happens; the incoming
            // details were removed, so the stored record is deleted; details are new, so a record
            // is created; otherwise the existing record is overwritten.
            if (account.BankingDetails == null && accountBankDetail == null)
                return;

            if (account.BankingDetails == null)
            {
                // Deletion is queued by the stored record's id and the method returns, so the
                // record's fields are left unchanged.
                context.AddChild(new AccountBankDetailDeleteAggregateBusinessOperation(accountBankDetail.RecordID));
                return;
            }

            if (accountBankDetail == null)
            {
                // The new record is attached to the account's collection so the fields set below
                // travel with the account.
                accountBankDetail = new AccountBankDetail();
                ((Account)account).AccountBankDetail.Add(accountBankDetail);
            }

            // The scalar fields are copied on every call, whether or not they changed.
            accountBankDetail.BankCode = account.BankingDetails.BankCode;
            accountBankDetail.CompanyTradingName = account.BankingDetails.CompanyTradingName;
            accountBankDetail.DirectEntryUserId = account.BankingDetails.DirectEntryUserId;
            accountBankDetail.CreateBankFile = account.BankingDetails.CreateBankFile;
            accountBankDetail.IncludeSelfBalancingTransaction = account.BankingDetails.IncludeSelfBalancingTransaction;
            // The enum is stored as its integer value.
            accountBankDetail.BankAccountType = (int)account.BankingDetails.BankAccountType;

            // The nested banking details are handled separately because they may be absent even
            // when the outer details are present.
            SetupBankingDetails(account, accountBankDetail);
        }

        /// <summary>
        /// Helper function created to save all the banking details.
        /// </summary>
        /// <param name="account"></param>
        /// <param name="accountBankDetail"></param>
        private void SetupBankingDetails(ISAPIAccount account, AccountBankDetail accountBankDetail)
        {
            // A nested holder is created when missing, so one exists even if the incoming nested
            // details are null.
            if (accountBankDetail.BankingDetails == null)
                accountBankDetail.BankingDetails = new BankingDetails();

            // When the incoming nested details are null, any values already on the stored record
            // are left in place rather than cleared.
            if (account.BankingDetails.BankDetails != null)
            {
                accountBankDetail.BankingDetails.Detail1 = account.BankingDetails.BankDetails.Detail1;
                accountBankDetail.BankingDetails.Detail2 = account.BankingDetails.BankDetails.Detail2;
                accountBankDetail.BankingDetails.Detail3 = account.BankingDetails.BankDetails.Detail3;
                accountBankDetail.BankingDetails.AccountName = account.BankingDetails.BankDetails.AccountName;
                accountBankDetail.BankingDetails.AccountNumber = account.BankingDetails.BankDetails.AccountNumber;
                accountBankDetail.BankingDetails.BankName = account.BankingDetails.BankDetails.BankName;
                accountBankDetail.BankingDetails.BankNumber = account.BankingDetails.BankDetails.BankNumber;
                accountBankDetail.BankingDetails.ABAAccountNumber = account.BankingDetails.BankDetails.ABAAccountNumber;
                accountBankDetail.BankingDetails.FinancialInstitutionName = account.BankingDetails.BankDetails.FinancialInstitutionName;
            }
        }

        /// <summary>
        /// Handles updating account balances for alpha identifier accounts. With alpha identifier accounts
        /// subheader accountings process differently it becomes a separate tree with its own hierarchy.
        /// </summary>
        /// <param name="context"><see cref="Tree{T}"/></param>
        /// <param name="updateAccountItem"><see cref="ISAPIAccount"/></param>
        private void UpdateAlphaIdentifierAccountBalances(Tree<IBusinessOperation> context, ISAPIAccount updateAccountItem)
        {
            // Kept as a guard even though OnUpdateItem already checks the mode, so calls from
            // anywhere else are also no-ops in numeric mode.
            if (!UseAlphaAccountIdentifier(context))
                return;

            var account = updateAccountItem;
            var parentChanged = ParentHasChanged(updateAccountItem);
            var openBalanceChanged = OpeningBalanceHasChanged(updateAccountItem);

            // Nothing is queued unless the parent or either opening balance (base or foreign)
            // differs from its tracked value.
            if (!parentChanged && !openBalanceChanged)
                return;

            // The old parent loses the tracked opening balance and the current parent gains the
            // same tracked amount; the change in amount is applied separately below. Example with
            // only the balance changed 100 to 120 under parent P: P gets -100, then +100, then the
            // 20 delta through OnOpeningBalanceUpdate.
            ReducePreviousParentOpeningBalance(context, account);
            AddToParentOpenBalance(context, updateAccountItem,
                    updateAccountItem.TrackedOpeningBalance.Value, updateAccountItem.IsCredit, true, true);

            // Current balances move only when the parent changed: the old parent loses the
            // balance, and the new parent gains either the new opening balance (when the opening
            // balance also changed) or the account's stored current balance.
            if (parentChanged)
            {
                ReducePreviousParentCurrentBalanceFromOpeningBalance(context, updateAccountItem);
                if (openBalanceChanged)
                    AddToParentCurrentBalanceFromOpeningBalance(context, updateAccountItem);
                else
                    AddToParentCurrentBalance(context, updateAccountItem, true, true);
            }

            // Worked example: opening balance 120 against tracked 100 gives an increment of 20;
            // the foreign increment is computed the same way from the foreign pair.
            var openingBalanceIncrementAmount = account.OpeningBalance.Value - account.TrackedOpeningBalance.Value;
            var foreignOpeningBalanceIncrementAmount = account.OpeningBalanceForeign - account.TrackedOpeningBalanceForeign.Value;

            // The trailing true is passed through to the financial service together with both
            // increments.
            _accountFinancialService.OnOpeningBalanceUpdate(
                context, account, openingBalanceIncrementAmount, foreignOpeningBalanceIncrementAmount,
                true
            );
        }

        /// <summary>
        /// Assigns the correct Account Level. Primary account is level 1, then onwards.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        private void AssignLevel(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // Level 1 accounts are primary accounts and are never re-levelled; every other account
            // must have a parent, because a null parent makes the level helper throw.
            if (!UseAlphaAccountIdentifier(context) || account.Level == 1)
                return;

            IAccountProjection parentAccount = account.ParentAccountId != null ?
                context.GetAccountById<IAccountProjection>(account.ParentAccountId) : null;

            account.Level = GetIncrementedLevelFromParentAccount(parentAccount);

            // The projection carries the new level, so the children are levelled from the updated
            // value rather than the stored one.
            var instance = MapToIAccountProjection(account);
            AssignChildrenLevel(context, instance);
        }

        /// <summary>
        /// Handles the account line item children account level assignment based on the parent's level.
        /// </summary>
        /// <example>
        /// Parent account : level = 2 
        /// Children Account : level = 3
        /// </example>
        /// <param name="context"><see cref="Tree{T}"/></param>
        /// <param name="level">actual level of parent account used when account number changes</param>
        /// <exception cref="HuxleyDataException"></exception>
        private void AssignChildrenLevel(Tree<IBusinessOperation> context, IAccountProjection parentAccount, short? level = null)
        {
            // Recursion stops at accounts that are not headers, since only headers are checked for
            // children.
            if (!UseAlphaAccountIdentifier(context))
                return;

            if (parentAccount.IsHeader)
            {
                // Children are read from the context projections, ordered by identifier, and
                // materialised before the loop.
                var childAccounts = GetChildrenByParentId(context, parentAccount.Id).ToList();
                childAccounts.ForEach(acct =>
                {
                    // On the first call no level is given, so children get parent level + 1;
                    // deeper calls pass the child's new level down. Example: parent set to 2 gives
                    // children 3 and grandchildren 4, and a fifth generation throws.
                    short updateLevel = level != null ?
                        (short)(level + 1) :
                        (short)GetIncrementedLevelFromParentAccount(parentAccount);

                    // Operations already queued for earlier children remain in the tree when this
                    // throws.
                    if (updateLevel > LEVEL_MAX)
                    {
                        throw new HuxleyDataException(
                            ExceptionCodes.BusinessLogicException, "Cannot set Account Level greater than " + LEVEL_MAX);
                    }

                    context.AddChild(new UpdateAccountLevelBusinessOperation(acct.Id, updateLevel));
                    // Recurses with the child's projection, so the child's own IsHeader from the
                    // context decides whether its children are visited.
                    AssignChildrenLevel(context, acct, updateLevel);
                });
            }
        }

        /// <summary>
        /// This handles the update for account balances/account balances
        /// </summary>
        /// <param name="context"></param>
        /// <param name="item"></param>
        private void UpdateAccountBalances(Tree<IBusinessOperation> context, ISAPIAccount item)
        {
            // Numeric-mode only; alpha accounts are handled by
            // UpdateAlphaIdentifierAccountBalances.
            if (UseAlphaAccountIdentifier(context))
                return;

            var account = item;

            if (account.Identifier == account.TrackedIdentifier.Value)
                return; // No need to move this account in the tree.

            // GetParent keeps the current parent when the account's rank among same-type accounts
            // is unchanged, and otherwise finds a new one from the identifier.
            var parent = GetParent(context, account);

            if (parent != null)
            {
                // A found parent that equals the current parent, or is the account itself, does
                // not count as a move.
                var hasMoved = parent.Id != account.ParentAccountId && parent.Id != account.Id;

                // While ParentAccountId still points at the old parent, the account's current and
                // opening balances are subtracted from it; this must happen before
                // MoveAccountToParent changes the link.
                if (hasMoved)
                {
                    AddToParentCurrentBalance(context, account, true, false);
                    AddToParentOpenBalance(context, account, account.OpeningBalance.Value, account.IsCredit, true, false);
                }
                else
                    hasMoved = HasAccountMovedPositionWithinSiblings(context, account);

                if (hasMoved)
                    moveAccountToCorrectSpotInHeirarchy();

                void moveAccountToCorrectSpotInHeirarchy()
                {
                    // A header has its own current balance adjusted and its children reattached to
                    // its own parent before it moves; the children's balances come off that parent
                    // only when the account actually changes parent.
                    if (account.IsHeader) // All the children have to updated with the original parent level as both changed and the parent is a header account.
                    {
                        ResetCurrentBalanceToOpeningBalance(context, account);
                        DecrementChildren(context, account, true, account.Id != parent.Id);
                    }

                    // Sets the new parent id and a level of parent level + 1, throwing if that
                    // exceeds LEVEL_MAX.
                    if (account.Id != parent.Id) // the position has changed
                        MoveAccountToParent(account, parent);

                    // Adds the account's current and opening balances to whatever parent it now
                    // points at.
                    AddToParentCurrentBalance(context, account, true);
                    AddToParentOpenBalance(context, account, account.OpeningBalance.Value, account.IsCredit, true);
                }
            }
        }

        /// <summary>
        /// Compares the nullable current parent id with the tracked parent id, so moving to or from
        /// no parent also counts as a change.
        /// </summary>
        private bool ParentHasChanged(ISAPIAccount account)
        {
            return account.ParentAccountId != account.TrackedParentId.Value;
        }

        /// <summary>
        /// True when either the base or the foreign opening balance differs from its tracked value.
        /// </summary>
        private bool OpeningBalanceHasChanged(ISAPIAccount account)
        {
            return account.OpeningBalance.Value != account.TrackedOpeningBalance.Value
                || account.OpeningBalanceForeign != account.TrackedOpeningBalanceForeign.Value;
        }

        /// <summary>
        /// Only alpha mode acts here; numeric mode leaves the previous parent untouched.
        /// </summary>
        private void ReducePreviousParentOpeningBalance(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            if (UseAlphaAccountIdentifier(context))
            {
                var currentParentId = account.ParentAccountId;
                // AddToParentOpenBalance builds its projection from the current ParentAccountId,
                // so the link is pointed at the tracked parent for one call and then put back.
                account.ParentAccountId = account.TrackedParentId;
                AddToParentOpenBalance(context, account, account.TrackedOpeningBalance.Value, account.IsCredit, true, false);
                account.ParentAccountId = currentParentId;
            }
        }

        /// <summary>
        /// Applies the sign and passes the account's projection, whose ParentAccountId names the
        /// parent to change, to the financial service.
        /// </summary>
        private void AddToParentOpenBalance(
            Tree<IBusinessOperation> context, ISAPIAccount account, decimal amount, bool isCredit, bool pushChangeToTop, bool isAdd = true)
        {
            // Example: amount 50 with isAdd false sends -50.
            var deltaAmount = isAdd ? amount : -amount;
            var accountProjection = MapToIAccountProjection(account);
            _accountFinancialService.AddToParentOpeningBalance(context, accountProjection, deltaAmount, isCredit, pushChangeToTop);
        }

        /// <summary>
        /// Moves the account's whole stored current balance onto its parent; nothing happens when
        /// there is no parent id or the parent is not among the context's accounts.
        /// </summary>
        private void AddToParentCurrentBalance(
            Tree<IBusinessOperation> context, ISAPIAccount account, bool pushChangeToTop, bool isAdd = true)
        {
            if (account.ParentAccountId != null)
            {
                var parent = context.GetAccountById<IAccountProjection>(account.ParentAccountId.Value);
                if (parent != null)
                {
                    // The balance is read by the account's own id, so temporarily swapping
                    // ParentAccountId changes only which parent receives it.
                    decimal currentBalance = GetAccountCurrentBalance(context, account.Id);
                    AddToCurrentBalance(context, parent, currentBalance,
                        account.IsCredit, pushChangeToTop, isAdd);
                }
            }
        }

        /// <summary>
        /// Queues a signed change to one account's current balance; the foreign amount is always 0
        /// and the account's own foreign currency id is used.
        /// </summary>
        private void AddToCurrentBalance(Tree<IBusinessOperation> context,
            IAccountProjection account, decimal amount, bool isCredit, bool pushChangeToTop, bool isAdd = true)
        {
            var deltaAmount = isAdd ? amount : -amount;
            _accountFinancialService.AddToAccountCurrentBalance(
                context, account, deltaAmount, 0, account.ForeignCurrencyId, isCredit, pushChangeToTop
            );
        }

        /// <summary>
        /// Subtracts the account's current balance from the tracked parent when the parent changed,
        /// or from the current parent otherwise.
        /// </summary>
        private void ReducePreviousParentCurrentBalanceFromOpeningBalance(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            var currentParentId = account.ParentAccountId;
            if (ParentHasChanged(account))
                account.ParentAccountId = account.TrackedParentId;

            // The value read from OpeningBalance is written back into ConversionOpeningBalance
            // afterwards; ConversionOpeningBalance holds the tracked opening balance only for the
            // single subtraction call.
            decimal originalOpeningBalance = account.OpeningBalance.Value;
            ((Account)account).ConversionOpeningBalance = account.TrackedOpeningBalance.Value;
            AddToParentCurrentBalance(context, account, true, false); // we are using the tracked opening balance as account and current therefore will not have changed the OB yet.
            account.ParentAccountId = currentParentId; // Always revert the parent back to the updated parent.
            ((Account)account).ConversionOpeningBalance = originalOpeningBalance;
        }

        /// <summary>
        /// Unlike AddToParentCurrentBalance, this adds the account's opening balance, not its
        /// stored current balance, to the parent's current balance.
        /// </summary>
        private void AddToParentCurrentBalanceFromOpeningBalance(Tree<IBusinessOperation> context, IAccount account)
        {
            if (account.ParentAccountId != null)
            {
                var parent = context.GetAccountById<IAccountProjection>(account.ParentAccountId.Value);
                if (parent != null)
                    AddToCurrentBalance(context, parent, account.OpeningBalance.Value, account.IsCredit, true);
            }
        }

        /// <summary>
        /// Checks what the parent is, based on Account Number. 
        /// <para/>
        /// If its not the correct parent, it finds and sets the correct parent. As well as moves account accordingly in the hierarhy
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        private IAccountProjection GetParent(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // Only accounts of the same account type are compared, since ordering is per type.
            var accounts = context.GetAccounts()
                .Where((a) => a.Value.AccountType == account.AccountType)
                .Select((a) => a.Value)
                .ToList();

            // Counts accounts ranked below the tracked identifier and, next, below the new one.
            // Example with others 1-1000, 1-2000, 1-3000: tracked 1-2500 and new 1-2600 both give
            // 2, so the parent stays; a new value of 1-3500 gives 3, so a new parent is searched.
            var sortedAccountCount = accounts.Count((a) =>
                account.TrackedIdentifier.Value.CompareTo(a.Identifier) > 0);

            if (
                accounts.Count((a) =>
                    account.Identifier.CompareTo(a.Identifier) > 0
                ) == sortedAccountCount)
            {
                // An unchanged rank keeps the current parent, or null when there is none.
                return account.ParentAccountId != null ?
                    context.GetAccountById<IAccountProjection>(account.ParentAccountId.Value) : null;
            }

            return GetCorrectParent(context, account);
        }

        /// <summary>
        /// Despite the name, the compared accounts are the header's own children: the header has
        /// moved if changing its identifier moves it past at least one child.
        /// </summary>
        private bool HasAccountMovedPositionWithinSiblings(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // Accounts that are not headers have no children to cross, so they never count as
            // moved here.
            if (!account.IsHeader)
                return false;

            var siblingAccounts = GetChildrenByParentId(context, account.Id);

            var numberOfSiblings = siblingAccounts.Count(
                (a) => account.TrackedIdentifier.Value.CompareTo(a.Identifier) > 0);

            return siblingAccounts.Count((a) => account.Identifier.CompareTo(a.Identifier) > 0) != numberOfSiblings;
        }

        /// <summary>
        /// The amount simplifies to current balance minus tracked opening balance and is subtracted
        /// from the account's own current balance. Example: current 500, tracked 100, opening 150
        /// gives (500 + 50) - 150 = 400, leaving 100.
        /// </summary>
        private void ResetCurrentBalanceToOpeningBalance(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            var currentBalance = GetAccountCurrentBalance(context, account.Id);
            var originalDifference = account.OpeningBalance.Value - account.TrackedOpeningBalance.Value;
            var amount = (currentBalance + originalDifference) - account.OpeningBalance.Value;

            var instance = MapToIAccountProjection(account);
            // pushChangeToTop is false, so only this account's balance is targeted.
            AddToCurrentBalance(context, instance, amount, account.IsCredit, false, false);
        }

        /// <summary>
        /// Moves every direct child up one level; with changeParent it also reattaches each child
        /// to this account's parent, skipping ancestors listed in deleteAccounts, and
        /// recalculateParent takes the child's balances off the new parent.
        /// </summary>
        private void DecrementChildren(Tree<IBusinessOperation> context,
            ISAPIAccount account, bool changeParent, bool recalculateParent = false,
            List<IAccount> deleteAccounts = null)
        {
            var children = GetChildrenByParentId(context, account.Id);

            foreach (var sa in children)
            {
                // Each child is converted to a fresh Account, so the level decrement and parent
                // change below alter only that copy; the stored data changes only through the
                // queued operations.
                var subAccount = MapToISAPIAccount(sa);
                // Grandchildren are handled first with changeParent false, so they only lose a
                // level and keep their parent. Example: header A (level 2) with child B (3) and
                // grandchild C (4): C becomes 3 under B, then B becomes 2 under A's parent.
                DecrementChildren(context, subAccount, false);

                if (!changeParent)
                {
                    context.AddChild(new UpdateAccountLevelBusinessOperation(subAccount.Id, (short)--subAccount.Level));
                }
                else
                {
                    // The target parent is the parent of the account being removed or demoted.
                    var parentId = account.ParentAccountId;
                    var level = --subAccount.Level;

                    // If that parent is also being deleted, the target moves further up and the
                    // level drops once for each deleted ancestor skipped.
                    AdjustAccountParentAndLevel(deleteAccounts, ref parentId, ref level);

                    context.AddChild(new UpdateAccountLevelBusinessOperation(subAccount.Id, (short)level));
                    context.AddChild(new UpdateAccountParentIdBusinessOperation(subAccount.Id, parentId));

                    // The copy is updated so the balance subtraction below is sent to the new
                    // parent.
                    subAccount.ParentAccountId = parentId;

                    if (recalculateParent)
                    {
                        AddToParentCurrentBalance(context, subAccount, true, false);
                        AddToParentOpenBalance(context, subAccount, subAccount.OpeningBalance.Value, subAccount.IsCredit, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive walk: while parentId names an account in deleteAccounts, it is replaced by
        /// that account's parent and the level drops by one. Example: a child moved to level 2
        /// under Y, with Y also deleted and Y's parent Z, ends at level 1 under Z. A null list
        /// makes no change.
        /// </summary>
        private void AdjustAccountParentAndLevel(List<IAccount> deleteAccounts, ref int? parentId, ref int level)
        {
            // The ref parameter cannot be captured by the lambda, so a local copy is used in the
            // filter.
            var temp = parentId; // we may need to shift further up as the account may have been marked for deletion.
            var d = deleteAccounts?.Where((a) => a.Id == temp)?.FirstOrDefault();
            if (d != null)
            {
                parentId = d.ParentAccountId;
                AdjustAccountParentAndLevel(deleteAccounts, ref parentId, ref level);
                level--;
            }
        }

        private void CheckIsHeader(Tree<IBusinessOperation> context, IAccount item)
        {
            if (UseAlphaAccountIdentifier(context))
                return;

            var account = (ISAPIAccount)item;

            // Only an account switched from a header is reworked: its own balance is adjusted,
            // registers reset and children reattached to its parent, with no balance recalculation
            // on that parent.
            if (account.IsSwitchedFromHeaderAccount)
            {
                ResetCurrentBalanceToOpeningBalance(context, account);
                ResetRegisters(context, account);
                DecrementChildren(context, account, true);
            }
        }

        private void CheckBankCreditSubType(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // Nothing happens unless the sub type differs from its tracked value; a change between
            // banking/financial and credit card triggers neither branch.
            if (account.SubType != account.TrackedSubType.Value)
            {
                // Leaving the banking/credit card pair deletes both the account's identifier
                // sequence and its sequence number, if a sequence exists.
                if (account.TrackedSubType == SubAccountType.BankingFinancial ||
                    account.TrackedSubType == SubAccountType.CreditCard)
                {
                    if (account.SubType != SubAccountType.BankingFinancial &&
                        account.SubType != SubAccountType.CreditCard)
                    {
                        var serivce = new AccountIdentifierSequenceService();
                        var accountIdentifierSeq = serivce.GetAccountIdentifierSequence(context, account.Id);

                        if (accountIdentifierSeq != null)
                        {
                            context.AddChild(new AccountIdentifierSequenceDeleteAggregateBusinessOperation(accountIdentifierSeq.Id));
                            context.AddChild(new SequenceNumberDeleteAggregateBusinessOperation(accountIdentifierSeq.SequenceNumberId));
                        }
                    }
                }

                // Entering the pair from another sub type creates a new sequence, and queues it
                // only when creation returns one.
                if (account.SubType == SubAccountType.BankingFinancial || account.SubType == SubAccountType.CreditCard)
                {
                    if (account.TrackedSubType != SubAccountType.BankingFinancial &&
                        account.TrackedSubType != SubAccountType.CreditCard)
                    {
                        var identifierSeq = AccountIdentifierSequenceService.CreateAccountIdentifierSequence(account.Id);

                        if (identifierSeq != null)
                            context.AddChild(new AccountIdentifierSequenceUpdateBusinessOperation(
                                IdentifierSequenceNumberMapping.MapAccountIdentifierSequenceToBusinessOperation(identifierSeq), false));
                    }
                }
            }
        }

        /// <summary>
        /// Registers are taken from the context, and a reset is queued for every id returned; when
        /// there are none, nothing is queued.
        /// </summary>
        private void ResetRegisters(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            var registers = context.GetAccountRegistersOfAccount();

            if (registers.Any())
            {
                var registerIds = registers.Select((a) => a.Id).ToArray();
                context.AddChild(new AccountRegisterResetBusinessOperation(0, 0, registerIds));
            }
        }

        #region DELETE ONE / MANY
        /// <summary>
        /// Converts an Account (a project model) to a SAPI Account (domain object),
        /// <para> class that holds raw full account information </para>
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static ISAPIAccount MapToISAPIAccount(IAccountProjection instance)
        {
            // Create the DomainObject from the database returned information
            Account account = new Account();

            // Builds a detached Account from a projection; members not set here keep the Account
            // constructor's defaults.
            account.RecordID = instance.Id;
            account.Identifier = instance.Identifier;
            account.SubAcctType = (short)instance.SubType;
            // The tracked sub type is set equal to the current one, so the copy never reports a
            // sub type change.
            account.TrackedSubType.Value = instance.SubType;
            account.TaxCodeId = instance.TaxCodeId;
            account.ChartLevel = instance.Level;
            account.ParentPtr = instance.ParentAccountId;
            account.OpeningBalance.Value = instance.OpeningBalance.Value;

            // The foreign opening balance is copied only when the projection has one.
            if (instance.OpeningBalanceForeign != null)
                account.ConversionOpeningBalanceForeign = instance.OpeningBalanceForeign.Value;

            account.AcctType = (short)instance.AccountType;
            account.IsHeader = instance.IsHeader;
            account.ChangeCtr = instance.ChangeCtr;
            account.AccountName = instance.AccountName;
            account.IsVisible = instance.IsVisible;
            account.LastReconcileDate = instance.LastReconcileDate;
            return account;
        }

        /// <summary>
        /// Converts a SAPI Account (domain object), to an Account (project model),
        /// <para> class that converts raw full account information to filtered response </para>
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public IAccountProjection MapToIAccountProjection(ISAPIAccount instance)
        {
            // Builds a dynamic projection instance; only the members set below are filled, and all
            // others keep their defaults.
            dynamic result = JalviBexDynamicType<IAccountProjection>.NewInstance();
            result.Id = instance.Id;
            // The level is narrowed to short to match the projection.
            result.Level = (short)instance.Level;
            result.ParentAccountId = instance.ParentAccountId;
            result.OpeningBalance = instance.OpeningBalance;
            result.OpeningBalanceForeign = instance.OpeningBalanceForeign;
            result.ForeignCurrencyId = instance.ForeignCurrencyId;
            result.IsCredit = instance.IsCredit;
            result.IsHeader = instance.IsHeader;
            result.IsProfitAndLossAccount = instance.IsProfitAndLossAccount;
            return (IAccountProjection)result;
        }

        /// <summary>
        /// Collects the identifier sequences for all given accounts and queues one bulk delete for
        /// the sequences and one for their sequence numbers; a null result queues nothing.
        /// </summary>
        private static void DeleteReferenceAccountIdentifierSequence(Tree<IBusinessOperation> context, params int[] accountIds)
        {
            var service = new AccountIdentifierSequenceService();
            var identifierSeqs = service.GetAccountIdentifierSequence(context, accountIds);
            if (identifierSeqs != null)
            {
                var identifierIds = identifierSeqs.Select((a) => a.Id).ToArray();
                context.AddChild(new AccountIdentifierSequenceDeleteAggregateBusinessOperation(identifierIds));

                var seqIds = identifierSeqs.Select((a) => a.SequenceNumberId).ToArray();
                context.AddChild(new SequenceNumberDeleteAggregateBusinessOperation(seqIds));
            }
        }

        /// <summary>
        /// Bank detail records are deleted by account id, and the linked banking details are
        /// deleted by their own ids, taken from the context projections of the same accounts.
        /// </summary>
        private void DeleteReferenceAccountBankDetail(Tree<IBusinessOperation> context, params int[] accountIds)
        {
            context.AddChild(new AccountBankDetailDeleteByAccountAggregateBusinessOperation(accountIds));

            var bankDetails = context.GetAccounts()
                .Where((a) => accountIds.Contains(a.Key) && a.Value.BankingDetails != null)
                .Select((a) => a.Value.BankingDetails.BankingDetailsId);

            // The banking-details delete is queued only when at least one of the accounts has
            // banking details.
            if (bankDetails.Any())
                context.AddChild(new BankingDetailsDeleteByIdAggregateBusinessOperation(bankDetails.ToArray()));
        }

        private void DeleteAllReferencedAccountBudgets(Tree<IBusinessOperation> context, params int[] accountIds)
        {
            context.AddChild(new AccountBudgetDeleteByAccountAggregateBusinessOperation(accountIds));
        }

        private void DeleteAllReferencedAccountsRegisters(Tree<IBusinessOperation> context, params int[] accountIds)
        {
            context.AddChild(new AccountRegisterDeleteByAccountAggregateBusinessOperation(accountIds));
        }

        private void DeleteAccountBalance(Tree<IBusinessOperation> context, params int[] accountIds)
        {
            context.AddChild(new AccountBalanceDeleteByAccountAggregateBusinessOperation(accountIds));
        }

        private static void DeleteCategorySuggestionDismissals(Tree<IBusinessOperation> context, params int[] accountIds)
        {
            context.AddChild(new BankFeedCategorySuggestionDismissalDeleteByAccountAggregateBusinessOperation(accountIds));
        }

        /// <summary>
        /// Deletes the pre-filtered list of Accounts
        /// </summary>
        /// <param name="context"></param>
        /// <param name="accounts"></param>
        public void DeleteItems(Tree<IBusinessOperation> context, List<IAccount> accounts)
        {
            // The bulk delete of the accounts is added to the tree ahead of the related-record
            // deletions queued by DeleteCore.
            context.AddChild(new BulkDeleteAggregateBusinessOperation<IAccount>(accounts));
            DeleteCore(context, accounts);
        }

        /// <summary>
        /// Children are reattached before anything else, with the full list passed so children of a
        /// deleted parent skip to the nearest surviving ancestor; after that the sequences and
        /// every related record type are removed by account id.
        /// </summary>
        private void DeleteCore(Tree<IBusinessOperation> context, List<IAccount> accounts)
        {
            // recalculateParent is false, so no balances are moved onto the surviving ancestors.
            foreach (var account in accounts)
                DecrementChildren(context, (ISAPIAccount)account, true, false, accounts);

            var accountIds = accounts
                .Select((a) => a.Id)
                .ToArray();

            // Only banking/financial and credit card accounts carry identifier sequences, so only
            // their ids are sent to the sequence delete.
            var alphaAccountIds = accounts
                .Where((a) => a.SubType == SubAccountType.BankingFinancial || a.SubType == SubAccountType.CreditCard)
                .Select((a) => a.Id)
                .ToArray();

            if (alphaAccountIds.Count() > 0)
            {
                // delete alpha account number sequence
                DeleteReferenceAccountIdentifierSequence(context, alphaAccountIds);
            }

            // Bank details, registers, budgets, balances and category suggestion dismissals are
            // each deleted for every account in the list.
            DeleteReferenceAccountBankDetail(context, accountIds);
            DeleteAllReferencedAccountsRegisters(context, accountIds);
            DeleteAllReferencedAccountBudgets(context, accountIds);
            DeleteAccountBalance(context, accountIds);
            DeleteCategorySuggestionDismissals(context, accountIds);
        }
        #endregion
        /// <summary>
        /// Gives the numeric account number derived from the identifier, or -1 in alpha mode.
        /// </summary>
        private void UpdateAccountNumber(Tree<IBusinessOperation> context, IAccount item)
        {
            if (UseAlphaAccountIdentifier(context))
            {
                item.AccountNumber = -1;
                return;
            }
            item.AccountNumber = AccountUtility.GetIntAccountNumberFromIdentifier(item.Identifier);
        }

        /// <summary>
        /// Starts from the nearest earlier header of the same type and climbs its parents one level
        /// per loop pass, using prefixes of this account's number; returns null when there is no
        /// earlier header.
        /// </summary>
        private IAccountProjection GetCorrectParent(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            IAccountProjection previousParent = GetPreviousHeaderAccount(context, account);
            if (previousParent == null)
                return null;

            string accountNumberString = AccountUtility.GetAccountNumberFromIdentifier(account.Identifier);

            // The loop count is fixed by the starting header's level even as the candidate climbs.
            for (int i = previousParent.Level - 1; i > 0; i--)
            {
                string checkNumberString = accountNumberString.Substring(0, i);
                // A non-header whose prefix matches stays put. Example: account 1250 after level-3
                // header 1200: prefixes 12 and 1 both match, so 1200 is returned and the account
                // becomes level 4.
                if (previousParent.AccountNumber.ToString().StartsWith(checkNumberString))
                {
                    if (!account.IsHeader)
                        continue;

                    // A matching header climbs when the candidate is at level 3 or the prefix is
                    // zero. Example: header 1300 after level-3 header 1200 under 1000: prefix 13
                    // fails, so it climbs to 1000; prefix 1 matches at level 2, so 1000 is kept
                    // and the account becomes level 3.
                    if (previousParent.Level != 3 && Convert.ToInt32(checkNumberString).CompareTo(0) != 0)
                        continue;
                }

                // A candidate without a parent stays as the answer for the remaining passes.
                if (previousParent.ParentAccountId != null)
                    context.GetAccounts().TryGetValue(previousParent.ParentAccountId.Value, out previousParent);
            }

            return previousParent;
        }

        /// <summary>
        /// Reads the company preference that chooses between alpha and numeric identifier handling;
        /// almost every step above branches on it.
        /// </summary>
        private bool UseAlphaAccountIdentifier(Tree<IBusinessOperation> context)
        {
            var preference = context.GetScopedValue<ScopedValues, ICompanyPreferencesProjection>(ScopedValues.BuildCompanyPreferencesMap);
            return preference.UseAlphaAccountIdentifier;
        }

        #region Helper methods
        /// <summary>
        /// Moves the Account's Level and ParentId to the input account
        /// </summary>
        /// <param name="account"></param>
        /// <param name="parentAccount"></param>
        private void MoveAccountToParent(ISAPIAccount account, IAccountProjection parentAccount)
        {
            // Sets both fields together; the level is parent level + 1, and the helper throws
            // before the level changes if that exceeds LEVEL_MAX.
            account.ParentAccountId = parentAccount.Id;
            account.Level = GetIncrementedLevelFromParentAccount(parentAccount);
        }

        /// <summary>
        /// Asserts not null on passed object from <see cref="IAccountProjection"/>
        /// <para/>
        /// 
        /// Increments the level from the passed Account's level
        /// </summary>
        /// <returns>Account Level</returns>
        private int GetIncrementedLevelFromParentAccount(IAccountProjection parentAccount)
        {
            // A missing parent is an error rather than a fallback to level 1.
            if (parentAccount == null)
                throw new HuxleyDataNotFoundException($"Null Parent Account");

            // Example: parent level 3 gives 4, which is allowed; parent level 4 gives 5, which
            // throws.
            var level = parentAccount.Level + 1;
            if (level > LEVEL_MAX)
            {
                throw new HuxleyDataException(
                    ExceptionCodes.BusinessLogicException, "Cannot set Account Level greater than " + LEVEL_MAX);
            }
            return level;
        }

        /// <summary>
        /// Inserts Account Balance for the Account
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        private void InsertAccountBalance(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // The new balance record starts with the current balance equal to the opening balance,
            // in both base and foreign currency.
            var accountBalance = new AccountBalance();
            accountBalance.AccountId = account.Id;
            accountBalance.CurrentBalance = account.OpeningBalance.Value;
            accountBalance.CurrentBalanceForeign = account.OpeningBalanceForeign;
            accountBalance.ForeignCurrencyId = account.ForeignCurrencyId;
            // This queued save is the node AddToAccountCurrentBalanceAtBusinessTree later looks
            // for and adjusts in place.
            context.AddChild(new SaveAggregateBusinessOperation<ISAPIAccountBalance>(accountBalance));
        }

        /// <summary>
        /// Inserts Account Identifier Sequece for the Account
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        private void InsertAccountIdentifierSequence(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // The sequence is keyed by the account id and saved through an update operation built
            // by the mapping helper.
            var sequenceNumberProjection = AccountIdentifierSequenceService.CreateAccountIdentifierSequence(account.Id);
            context.AddChild(new AccountIdentifierSequenceUpdateBusinessOperation(
                IdentifierSequenceNumberMapping.MapAccountIdentifierSequenceToBusinessOperation(sequenceNumberProjection), false));
        }

        /// <summary>
        /// Checks the difference between previous Opening Balance and new Opening Balance.
        /// 
        /// <para/> If either value are different a new Account Update tree is added to context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="item"></param>
        private void CheckOpeningBalance(Tree<IBusinessOperation> context, IAccount item)
        {
            // The cast requires the item to implement ISAPIAccount, or it throws.
            var account = (ISAPIAccount)item;
            decimal originalOpeningBalance = account.OpeningBalance.Value;
            decimal trackedOpeningBalance = account.TrackedOpeningBalance.Value;
            decimal originalForeignOpeningBalance = account.OpeningBalanceForeign;
            TrackingReference<decimal> trackedForeignOpeningBalance = account.TrackedOpeningBalanceForeign;

            // An account switched from a header has its whole tracked opening balance reversed and
            // its whole new balance applied, instead of only the difference.
            if (account.IsSwitchedFromHeaderAccount)
            {
                _accountFinancialService.OnOpeningBalanceUpdate(context, account, -trackedOpeningBalance, -trackedForeignOpeningBalance, false);
                _accountFinancialService.OnOpeningBalanceUpdate(
                    context, account, originalOpeningBalance, originalForeignOpeningBalance, true);
                return;
            }

            // No operation is queued when both the base and the foreign opening balance match
            // their tracked values.
            if (originalOpeningBalance == trackedOpeningBalance && originalForeignOpeningBalance == trackedForeignOpeningBalance)
                return;

            // Example: opening balance 150 against tracked 100 sends a delta of 50; the foreign
            // delta is computed the same way.
            var openingBalDelta = originalOpeningBalance - trackedOpeningBalance;
            var foreignOpeningBalDelta = originalForeignOpeningBalance - trackedForeignOpeningBalance;

            _accountFinancialService.OnOpeningBalanceUpdate(context, account, openingBalDelta, foreignOpeningBalDelta, true);
        }

        /// <summary>
        /// Picks up and adds children of the current account in the hierarchy.
        /// <para/>
        ///    Account : Manually Added by User
        /// <br/>
        /// 
        /// Current Account : Previous Account 
        /// <br/>
        ///  .------------------.
        /// <br/>
        /// |  Account Number  |  Sub Level
        /// <br/>
        /// |   0 - 0 - 0      |  
        /// <br/>
        /// |   1 - 0 - 0      |  Primary Level
        /// <br/>
        ///     |_ 1 - 1 - 0      |  Category Level 
        /// <br/>
        ///                    |_1 - 1 - 1    |  Account Level
        /// <br/>
        ///_ _ _ _ _ _ _ _ _ _|_ _ _ _ _ _ _ 
        /// <br/>
        /// |   1 - 1 - 1       <-- 1 - 1 - 1 (Considerd Parent + current balance delta + HEADER) --> value changed !
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        public void SetChildrenOnAccount(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // Only a header can take over children: if the account just before it is a header at
            // the same level with children, those children move under this account.
            if (account.IsHeader)
            {
                var previousParent = GetPreviousAccount(context, account);
                if (previousParent != null)
                {
                    var previousParentChildren = GetChildrenByParentId(context, previousParent.Id);
                    // The level comes from a pending level update in the tree when one exists, so
                    // a level change queued earlier in the same edit is respected.
                    var previousParentLevel = GetPreviousAccountLevel(context, previousParent);
                    if (previousParent.IsHeader &&
                        previousParentLevel == account.Level && previousParentChildren.Any())
                    {
                        foreach (var child in previousParentChildren)
                        {
                            // The child's stored current balance is the amount moved from the old
                            // parent to this account.
                            var childBalanceDelta = GetAccountCurrentBalance(context, child.Id);

                            // A saved account gets a queued parent change and a balance update,
                            // while a new account's pending records are edited in the first child
                            // of the tree, which must exist or First throws.
                            if (!((IBusinessObject)account).IsNew)
                            {
                                context.AddChild(new UpdateAccountParentIdBusinessOperation(child.Id, account.Id));
                                var accountProjection = MapToIAccountProjection(account);
                                AddToAccountCurrentBalance(
                                    context,
                                    accountProjection,
                                    childBalanceDelta, child.IsCredit);
                            }
                            else
                            {
                                context.Children.First()
                                    .AddChild(new UpdateAccountBusinessOperation(child));
                                AddToAccountCurrentBalanceAtBusinessTree(context, account, child, childBalanceDelta);
                            }

                            // The child's opening balance is added to the in-memory account, so it
                            // is included when the account is saved.
                            account.AddToOpenBalance(child.OpeningBalance.Value, child.IsCredit);

                            // Passing the opposite credit side flips the sign, so the moved
                            // amounts are taken off the previous parent.
                            AddToAccountCurrentBalance(
                                context, previousParent, childBalanceDelta, !child.IsCredit);

                            AddToOpenBalance(
                                context, previousParent, child.OpeningBalance.Value, !child.IsCredit);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Handles the Addition of Current Balance to account.
        /// <para></para>
        /// IMPORTANT : This method directly add current balance adjustment to open/unsaved account.
        /// Eg: Adding a new child account to an open unsaved account.
        /// </summary>
        /// <param name="context"><see cref="Tree{T}"/></param>
        /// <param name="account"><see cref="ISAPIAccount"/></param>
        /// <param name="childAccount"><see cref="IAccountProjection"/></param>
        /// <param name="amount"></param>
        private static void AddToAccountCurrentBalanceAtBusinessTree(
            Tree<IBusinessOperation> context, ISAPIAccount account, IAccountProjection childAccount, decimal amount)
        {
            // Searches only the first child of the tree for a pending account-balance save, such
            // as the one InsertAccountBalance queues.
            var accountBalanceUpdate = context.Children.First()
                    .Children
                    .Where((a) => a.Item.GetType() == typeof(SaveAggregateBusinessOperation<ISAPIAccountBalance>))
                    .FirstOrDefault();

            if (accountBalanceUpdate != null && accountBalanceUpdate.Item is SaveAggregateBusinessOperation<ISAPIAccountBalance>)
            {
                ISAPIAccountBalance accountBalance = ((accountBalanceUpdate.Item as SaveAggregateBusinessOperation<ISAPIAccountBalance>)).Instance;
                // Matching credit sides add the amount and mismatched sides subtract it; when no
                // pending save is found, nothing changes.
                if ((account.IsCredit && childAccount.IsCredit) ||
                    (!account.IsCredit && !childAccount.IsCredit))
                {
                    accountBalance.CurrentBalance += amount;
                }
                else
                {
                    accountBalance.CurrentBalance -= amount;
                }
            }
        }

        /// <summary>
        /// Gets the Account Level of the account,
        /// <para/>
        /// If Account Level has previously been altered in the current tree will fetch the updated value from the tree.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="previousAccount"></param>
        /// <returns></returns>
        private short GetPreviousAccountLevel(Tree<IBusinessOperation> context, IAccountProjection previousAccount)
        {
            // FirstOrDefault yields 0 when no pending level update exists, so the check below
            // falls back to the stored level.
            var originalLevel = context.Children.First()
                .Children
                .Where((a) => a.Item.GetType() == typeof(UpdateAccountLevelBusinessOperation) &&
                    ((UpdateAccountLevelBusinessOperation)a.Item).Id == previousAccount.Id)
                .Select((a) => ((UpdateAccountLevelBusinessOperation)a.Item).Level)
                .FirstOrDefault();

            return originalLevel > 0 ? originalLevel : previousAccount.Level;
        }

        /// <summary>
        /// Reads the stored current balance from the context's balance record for the account id.
        /// </summary>
        private decimal GetAccountCurrentBalance(Tree<IBusinessOperation> context, int accountId)
        {
            var accountBalance = context.GetAccountBalanceByAccountId(accountId);
            return accountBalance.CurrentBalance;
        }

        /// <summary>
        /// When the input account's isCredit property matches the isCredit amount will Add's to the Account's CurrentBalance otherwise Subtracts from it
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        /// <param name="amount"></param>
        /// <param name="isCreditAmount"></param>
        private void AddToAccountCurrentBalance(Tree<IBusinessOperation> context, IAccountProjection account, decimal amount, bool isCreditAmount)
        {
            // Example: a credit account receiving 50 on the debit side gets a queued change of
            // -50.
            if ((account.IsCredit && isCreditAmount) || (!account.IsCredit && !isCreditAmount))
            {
                context.AddChild(new AccountBalanceUpdateBusinessOperation(account.Id, amount));
            }
            else
            {
                context.AddChild(new AccountBalanceUpdateBusinessOperation(account.Id, -amount));
            }
        }

        /// <summary>
        /// When the input account's isCredit property matches the isCredit amount will Add's to the Account's CurrentBalance otherwise Subtracts from it
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        /// <param name="amount"></param>
        /// <param name="isCreditAmount"></param>
        public void AddToOpenBalance(Tree<IBusinessOperation> context, IAccountProjection account, decimal amount, bool isCreditAmount)
        {
            // Same sign rule as for the current balance, but the change is queued as a conversion
            // opening balance update.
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
        /// Does the save and update to AccountRegisters when passed to Insert/Update methods
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        /// <param name="accountRegisters"></param>
        public void SaveAccountRegisters(Tree<IBusinessOperation> context, ISAPIAccount account, IList<IAccountRegister> accountRegisters)
        {
            // A null or empty list queues nothing.
            if (accountRegisters == null || !accountRegisters.Any()) return;
            // Registers whose Month is 13 are skipped.
            var filteredAccountRegisters = accountRegisters.Where(l => l.Month != 13);
            if (filteredAccountRegisters.Any())
            {
                foreach (var l in filteredAccountRegisters)
                {
                    // New registers are saved, while existing ones get an update-all operation.
                    if (((IBusinessObject)l).IsNew)
                        context.AddChild(new SaveAggregateBusinessOperation<IAccountRegister>(l));
                    else
                        context.AddChild(new AccountRegisterUpdateAllBusinessOperation(l));
                }
            }
        }

        /// <summary>
        /// With the Account type and AccountId, attempts to find the Account that shares this Account's type, but whose Account Id is "one integer" above it.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        private IAccountProjection GetPreviousAccount(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // Returns the same-type account whose identifier sorts closest below this one; when
            // none does, the default pair's Value is null, so null is returned.
            return context.GetAccounts()
                .Where((a) =>
                    a.Value.AccountType == account.AccountType && account.Identifier.CompareTo(a.Value.Identifier) > 0)
                .OrderByDescending((a) => a.Value.Identifier)
                .FirstOrDefault().Value;
        }

        /// <summary>
        /// With the Account type and AccountId, attempts to find the Account that shares this Account's type, but whose Account Id is one integer above and is a header account.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="account"></param>
        /// <returns></returns>
        private IAccountProjection GetPreviousHeaderAccount(Tree<IBusinessOperation> context, ISAPIAccount account)
        {
            // Same search as GetPreviousAccount but restricted to headers; returns null when no
            // earlier header of the same type exists.
            return context.GetAccounts()
                .Where((a) =>
                    a.Value.AccountType == account.AccountType && account.Identifier.CompareTo(a.Value.Identifier) > 0 && a.Value.IsHeader)
                .OrderByDescending((a) => a.Value.Identifier)
                .FirstOrDefault().Value;
        }

        /// <summary>
        /// Gets the Children of this particular account.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private IEnumerable<IAccountProjection> GetChildrenByParentId(Tree<IBusinessOperation> context, int id)
        {
            // Children are ordered by identifier and copied into a list, so later changes to the
            // context do not alter the result.
            return context.GetAccounts()
                .Where((a) => a.Value.ParentAccountId == id)
                .OrderBy((a) => a.Value.Identifier)
                .Select((a) => a.Value)
                .ToList();
        }
        #endregion
    }
}
