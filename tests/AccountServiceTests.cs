/*
 * Tests the account, account financial, account identifier sequence, schedule and small save
 * services against an in-memory company file. Each test builds records with Make and Tree from the
 * statically imported CompanyFileContext and calls one service method on the root tree. It then
 * reads the business operations the service appended as child nodes. Ops flattens a node's
 * descendants, and Net sums the balance or opening balance operations per account, so the
 * assertions can compare whole postings with a small dictionary. Insert and update tests go
 * through AccountTree, which adds a company preferences record and builds the preferences map
 * before the service runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Implementation;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// All services are created fresh in each test, so no state carries between them except through
    /// the tree a test passes in.
    /// </summary>
    public class AccountServiceTests
    {
        /// <summary>
        /// Builds a saved asset account record with a zero opening balance. It is a header unless
        /// isHeader is false, so detail accounts in the chart have to say so.
        /// </summary>
        private static IAccountProjection Projection(int id, string identifier, short level, int? parentId, bool isHeader = true,
            bool isCredit = false, bool isProfitAndLoss = false, int? currencyId = null) => Make<IAccountProjection>(a =>
        {
            a.Id = id;
            a.Identifier = identifier;
            // The account number is the identifier with its hyphens removed: "1-1100" gives 11100,
            // while an alphanumeric identifier such as "C" fails to parse and leaves the number
            // null.
            a.AccountNumber = int.TryParse(identifier.Replace("-", ""), out int number) ? number : (int?)null;
            a.AccountType = AccountType.Asset;
            a.Level = level;
            a.ParentAccountId = parentId;
            a.IsHeader = isHeader;
            a.IsCredit = isCredit;
            a.IsProfitAndLossAccount = isProfitAndLoss;
            a.ForeignCurrencyId = currencyId;
            a.OpeningBalance = 0m;
        });

        // 1-0000 (1) > 1-1000 (2) > 1-1100 (10), and 1-0000 > 1-2000 (3).

        private static object[] Chart() => new object[]
        {
            Projection(1, "1-0000", 1, null), Projection(2, "1-1000", 2, 1), Projection(3, "1-2000", 2, 1),
            Projection(10, "1-1100", 3, 2, isHeader: false),
        };

        /// <summary>
        /// Builds the account as the user submits it, with every tracked value equal to its current
        /// one and the subtype set to None. A test shows an edit by changing one side only, as the
        /// bank insert test does with the opening balance.
        /// </summary>
        private static Account Edited(int id, string identifier, int level, int? parentId, decimal openingBalance = 0)
        {
            var account = new Account { Id = id, Identifier = identifier, Level = level, ParentAccountId = parentId, AccountType = AccountType.Asset, SubType = SubAccountType.None };
            account.OpeningBalance.Value = openingBalance;
            // With both set to the same amount there is no opening balance difference; setting the
            // tracked value to 0 afterwards turns the 500 into a 500 change.
            account.TrackedOpeningBalance.Value = openingBalance;
            account.TrackedIdentifier.Value = identifier;
            account.TrackedParentId.Value = parentId;
            account.TrackedSubType.Value = SubAccountType.None;
            return account;
        }

        /// <summary>
        /// Appends a preferences record carrying the alphanumeric identifier flag to the given
        /// records, so alpha mode and numeric mode differ only by this argument.
        /// </summary>
        private static Tree<IBusinessOperation> AccountTree(bool alpha, params object[] records)
        {
            var tree = Tree(records.Append(Make<ICompanyPreferencesProjection>(a => a.UseAlphaAccountIdentifier = alpha)).ToArray());
            // The map is built from the tree after the preferences record is in it; tests that
            // call Tree directly never build it.
            tree.BuildCompanyPreferencesMap();
            return tree;
        }

        /// <summary>
        /// A null account id gives a setting of that type that points at no account, as the
        /// retained earnings case in the signing test needs.
        /// </summary>
        private static IDefaultAccountSettingProjection Setting(DefaultAccountSettingType type, int? accountId) =>
            Make<IDefaultAccountSettingProjection>(a =>
            {
                a.SettingType = type;
                a.AccountId = accountId;
            });

        /// <summary>
        /// The record id 4 and sequence number id 5 are fixed, which is why the delete tests look
        /// for exactly 4 and 5. The D6 format pads to six digits, so 42 with prefix "CHQ" reads
        /// "CHQ000042".
        /// </summary>
        private static ISequenceNumberProjection Sequence(int accountId, long lastNumber = 0, long maxValue = 999, string prefix = "CHQ") =>
            Make<ISequenceNumberProjection>(a =>
            {
                a.Id = 4;
                a.SequenceNumberId = 5;
                a.AccountId = accountId;
                a.LastNumber = lastNumber;
                a.MaxValue = maxValue;
                a.Prefix = prefix;
                a.FormatSpecifier = "D6";
                a.EventType = 2;
            });

        /// <summary>
        /// Pre-order walk that excludes the node itself: for a root whose child A has a child B,
        /// the result is A then B.
        /// </summary>
        private static IEnumerable<IBusinessOperation> Ops(Tree<IBusinessOperation> node) =>
            node.Children.SelectMany(a => new[] { a.Item }.Concat(Ops(a)));

        // Net change by account id, without the accounts whose changes cancel out.
        private static IDictionary<int, decimal> Net<T>(Tree<IBusinessOperation> tree, Func<T, int> id, Func<T, decimal> amount) =>
            Ops(tree).OfType<T>().GroupBy(id).Select(a => (a.Key, Sum: a.Sum(amount))).Where(a => a.Sum != 0)
                .ToDictionary(a => a.Key, a => a.Sum);

        /// <summary>
        /// Net local balance change per account from every balance update operation under the tree.
        /// </summary>
        private static IDictionary<int, decimal> Balances(Tree<IBusinessOperation> tree) =>
            Net<AccountBalanceUpdateBusinessOperation>(tree, a => a.AccountId, a => a.Amount);

        /// <summary>
        /// Net opening balance change per account from the conversion opening balance operations.
        /// </summary>
        private static IDictionary<int, decimal> OpeningBalances(Tree<IBusinessOperation> tree) =>
            Net<AccountUpdateConversionOpeningBalanceBusinessOperation>(tree, a => a.AccountId, a => a.Amount);

        /// <summary>
        /// Inserting a bank account is expected to place it under its header by identifier, create
        /// its cheque sequence, save a balance record and post the opening balance up the chain.
        /// </summary>
        [Fact]
        public void InsertItem_puts_a_bank_account_under_its_header_with_balance_opening_balance_and_sequence()
        {
            // The level 1 and null parent passed here are expected to be replaced: the assertions
            // look for parent 2 and level 3.
            var account = Edited(20, "1-1200", 1, null, 500);
            // The tracked opening balance of 0 against the current 500 makes the insert post a 500
            // change.
            account.TrackedOpeningBalance.Value = 0;
            // The banking subtype is what the first child step, the identifier sequence update, is
            // expected to come from.
            account.SubType = SubAccountType.BankingFinancial;
            // Numeric mode, so the parent follows the identifier: 1-1200 falls under header
            // 1-1000, which is account 2 at level 2.
            var root = AccountTree(false, Chart());

            var save = new AccountService().InsertItem(root, account, null);

            // The returned node holds the save of this very account instance; its children are the
            // steps that go with it.
            Assert.Same(account, Assert.IsType<SaveAggregateBusinessOperation<ISAPIAccount>>(save.Item).Instance);
            // Level 3 is one below parent 2, and 11200 is "1-1200" with the hyphen removed.
            Assert.Equal((2, 3, 11200), (account.ParentAccountId.Value, account.Level, account.AccountNumber));
            var steps = save.Children.Select(a => a.Item).ToList();
            var sequence = Assert.IsType<AccountIdentifierSequenceUpdateBusinessOperation>(steps[0]).AccountIdentifierSequenceChanged;
            // The new sequence carries the same wide maximum that a default sequence gets in the
            // default sequence test below.
            Assert.Equal((20, 9999999999999L), (sequence.AccountIdentifierSequence.AccountId, sequence.AccountIdentifierSequence.MaxValue));
            var balance = Assert.IsType<SaveAggregateBusinessOperation<ISAPIAccountBalance>>(steps[1]).Instance;
            Assert.Equal((20, 500m), (balance.AccountId, balance.CurrentBalance));
            // The 500 lands on the new account and on each ancestor, 2 then 1.
            Assert.Equal(new Dictionary<int, decimal> { [20] = 500, [2] = 500, [1] = 500 }, Balances(root));
            // Opening balance conversion operations go to the ancestors only; account 20 carries
            // its own 500 in the balance record saved above.
            Assert.Equal(new Dictionary<int, decimal> { [2] = 500, [1] = 500 }, OpeningBalances(root));
        }

        /// <summary>
        /// In alpha mode the account moves by its parent id and expects account number -1; in
        /// numeric mode it moves by changing its identifier to "1-2100", giving 12100.
        /// </summary>
        [Theory]
        [InlineData(true, -1)]
        [InlineData(false, 12100)]
        public void UpdateItem_moves_the_balances_from_the_old_parent_chain_to_the_new_one(bool alpha, int accountNumber)
        {
            // The 250 current balance of account 10 is the amount that must leave the old chain
            // and join the new one.
            var records = Chart().Append(new AccountBalance { AccountId = 10, CurrentBalance = 250 }).ToArray();
            var updated = Edited(10, "1-1100", 3, 2, 100);
            // Both branches move account 10 from under header 2 to under header 3, one through the
            // parent and one through the identifier.
            if (alpha)
            {
                updated.ParentAccountId = 3;
            }
            else
            {
                updated.Identifier = "1-2100";
            }

            var root = AccountTree(alpha, records);
            // The original keeps the pre-edit values, identical to what the updated copy started
            // as.
            var original = Edited(10, "1-1100", 3, 2, 100);

            var edit = new AccountService().UpdateItem(root, updated, original, null);

            Assert.IsType<EditAggregateBusinessOperation>(edit.Item);
            // The first child deletes the original instance; the update is expected to be an edit
            // made of a delete followed by further steps.
            Assert.Same(original, Assert.IsType<DeleteAggregateBusinessOperation<ISAPIAccount>>(edit.Children.First().Item).Instance);
            Assert.Equal((3, 3, accountNumber), (updated.ParentAccountId.Value, updated.Level, updated.AccountNumber));
            // Header 2 loses 250 and header 3 gains it. Any changes to account 10 and to the
            // shared root 1 sum to zero, so Net leaves them out, and the dictionary holds no key
            // for them.
            Assert.Equal(new Dictionary<int, decimal> { [2] = -250, [3] = 250 }, Balances(root));
            // The 100 opening balance moves the same way, from 2 to 3.
            Assert.Equal(new Dictionary<int, decimal> { [2] = -100, [3] = 100 }, OpeningBalances(root));
        }

        /// <summary>
        /// Deleting header 2 and bank account 30 together is expected to produce one bulk delete
        /// plus a delete for each kind of record that refers to either account.
        /// </summary>
        [Fact]
        public void DeleteItems_bulk_deletes_reparents_children_and_deletes_what_refers_to_the_accounts()
        {
            // Account 30 sits under header 3 at level 3. Its banking details id 7 and the sequence
            // built from Sequence(30) should both be removed with it.
            var bank = Projection(30, "1-2100", 3, 3, isHeader: false);
            ((dynamic)bank).BankingDetails = Make<IAccountBankingDetails>(a => a.BankingDetailsId = 7);
            // A plain Tree with no preferences map is enough for deleting.
            var root = Tree(Chart().Append(bank).Append(Sequence(30)).ToArray());
            var header = Edited(2, "1-1000", 2, 1);
            var bankAccount = Edited(30, "1-2100", 3, 3);
            bankAccount.SubType = SubAccountType.BankingFinancial;
            var accounts = new List<IAccount> { header, bankAccount };

            new AccountService().DeleteItems(root, accounts);

            var ops = root.Children.Select(a => a.Item).ToList();
            // The bulk delete holds the very list passed in, not a copy.
            Assert.Same(accounts, Assert.IsType<BulkDeleteAggregateBusinessOperation<IAccount>>(ops[0]).Instances);
            // Child 10 of deleted header 2 moves up to header 1 and so from level 3 to level 2.
            Assert.Equal(new[] { (10, (short)2) }, ops.OfType<UpdateAccountLevelBusinessOperation>().Select(a => (a.Id, a.Level)));
            Assert.Equal(new[] { (10, (int?)1) }, ops.OfType<UpdateAccountParentIdBusinessOperation>().Select(a => (a.Id, a.ParentId)));
            // The ids 4 and 5 are the fixed ids of the sequence record that Sequence builds.
            Assert.Equal(new[] { 4 }, Assert.Single(ops.OfType<AccountIdentifierSequenceDeleteAggregateBusinessOperation>()).Ids);
            Assert.Equal(new[] { 5 }, Assert.Single(ops.OfType<SequenceNumberDeleteAggregateBusinessOperation>()).Ids);
            Assert.Equal(new[] { 7 }, Assert.Single(ops.OfType<BankingDetailsDeleteByIdAggregateBusinessOperation>()).BankingDetailsIds);
            // The per-account deletes list the ids in the order the accounts were given.
            var ids = new[] { 2, 30 };
            Assert.Equal(ids, Assert.Single(ops.OfType<AccountBankDetailDeleteByAccountAggregateBusinessOperation>()).AccountIds);
            Assert.Equal(ids, Assert.Single(ops.OfType<AccountRegisterDeleteByAccountAggregateBusinessOperation>()).AccountIds);
            Assert.Equal(ids, Assert.Single(ops.OfType<AccountBudgetDeleteByAccountAggregateBusinessOperation>()).AccountIds);
            Assert.Equal(ids, Assert.Single(ops.OfType<AccountBalanceDeleteByAccountAggregateBusinessOperation>()).AccountIds);
            Assert.Equal(ids, Assert.Single(ops.OfType<BankFeedCategorySuggestionDismissalDeleteByAccountAggregateBusinessOperation>()).AccountIds);
        }

        /// <summary>
        /// When a header and its parent are deleted together, the grandchild 10 has no surviving
        /// ancestor and is expected to become a top-level account.
        /// </summary>
        [Fact]
        public void DeleteItems_attaches_children_above_ancestors_deleted_in_the_same_batch()
        {
            var root = Tree(Chart());

            new AccountService().DeleteItems(root, new List<IAccount> { Edited(1, "1-0000", 1, null), Edited(2, "1-1000", 2, 1) });

            var ops = root.Children.Select(a => a.Item).ToList();
            // Only the parent updates of account 10 are checked, and the only one sets its parent
            // to null.
            Assert.Equal(new[] { (10, (int?)null) }, ops.OfType<UpdateAccountParentIdBusinessOperation>().Where(a => a.Id == 10).Select(a => (a.Id, a.ParentId)));
            // Last is used because account 10 may get more than one level write; the final one
            // must be level 1.
            Assert.Equal((short)1, ops.OfType<UpdateAccountLevelBusinessOperation>().Last(a => a.Id == 10).Level);
            // With no sequence records in the chart, no sequence delete is issued.
            Assert.Empty(ops.OfType<AccountIdentifierSequenceDeleteAggregateBusinessOperation>());
        }

        /// <summary>
        /// Parent 3 sits at level 4, so a child would land at level 5 and fail with a data error.
        /// Parent 9 is not in the chart and fails as not found.
        /// </summary>
        [Theory]
        [InlineData(3, typeof(HuxleyDataException))]
        [InlineData(9, typeof(HuxleyDataNotFoundException))]
        public void InsertItem_in_alpha_mode_fails_past_level_four_or_under_a_missing_parent(int parentId, Type expected)
        {
            var root = AccountTree(true, Projection(3, "1-2000", 4, null));

            Assert.Throws(expected, () => new AccountService().InsertItem(root, Edited(20, "X", 2, parentId), null));
        }

        /// <summary>
        /// New registers are expected to be saved and existing ones updated, while the month 13
        /// register gets neither operation even though it is marked new.
        /// </summary>
        [Fact]
        public void InsertItem_saves_new_registers_updates_the_others_and_skips_month_13()
        {
            IAccountRegister Register(int month, bool isNew)
            {
                var register = New<IAccountRegister>();
                register.Month = month;
                register.IsNew = isNew;
                return register;
            }

            var registers = new List<IAccountRegister> { Register(1, true), Register(2, false), Register(13, true) };

            var save = new AccountService().InsertItem(AccountTree(true), Edited(20, "X", 1, null), registers);

            var steps = save.Children.Select(a => a.Item).ToList();
            // Single proves the new month 13 register was not saved alongside month 1.
            Assert.Same(registers[0], Assert.Single(steps.OfType<SaveAggregateBusinessOperation<IAccountRegister>>()).Instance);
            Assert.Same(registers[1], Assert.Single(steps.OfType<AccountRegisterUpdateAllBusinessOperation>()).AccountRegister);
        }

        /// <summary>
        /// On insert, the banking details are expected to be copied into a single bank detail
        /// record on the account. Removing them on update is expected to delete that record by its
        /// id.
        /// </summary>
        [Fact]
        public void Bank_details_are_copied_onto_the_account_and_deleted_when_removed()
        {
            var details = New<IAccountBankingDetails>();
            details.BankCode = "CBA";
            details.BankAccountType = 2;
            details.BankDetails = New<IBankingDetails>();
            details.BankDetails.AccountNumber = "123456";
            var account = Edited(20, "X", 1, null);
            account.BankingDetails = details;

            new AccountService().InsertItem(AccountTree(true), account, null);

            var stored = Assert.Single(account.AccountBankDetail);
            Assert.Equal(("CBA", 2, "123456"), (stored.BankCode, stored.BankAccountType, stored.BankingDetails.AccountNumber));

            // The record id marks the stored detail as one that exists, so the delete can name it
            // by id 8.
            stored.RecordID = 8;
            account.BankingDetails = null;
            var edit = new AccountService().UpdateItem(AccountTree(true), account, Edited(20, "X", 1, null), null);
            Assert.Equal(8, Assert.Single(Ops(edit).OfType<AccountBankDetailDeleteAggregateBusinessOperation>()).RecordId);
        }

        /// <summary>
        /// The tracked subtype is the old one and SubType the new one. Leaving the bank type drops
        /// the sequence, entering the card type creates one, and moving from bank to card keeps the
        /// existing one untouched.
        /// </summary>
        [Theory]
        [InlineData(SubAccountType.BankingFinancial, SubAccountType.None, true, false)]
        [InlineData(SubAccountType.None, SubAccountType.CreditCard, false, true)]
        [InlineData(SubAccountType.BankingFinancial, SubAccountType.CreditCard, false, false)]
        public void UpdateItem_drops_or_creates_the_sequence_when_the_subtype_leaves_or_enters_bank_and_card(
            SubAccountType from, SubAccountType to, bool deletes, bool creates)
        {
            var updated = Edited(20, "X", 1, null);
            updated.SubType = to;
            updated.TrackedSubType.Value = from;

            // The tree holds a sequence for account 20, with record id 4 and number id 5, for the
            // delete cases to remove.
            var edit = new AccountService().UpdateItem(AccountTree(true, Sequence(20)), updated, Edited(20, "X", 1, null), null);

            var ops = Ops(edit).ToList();
            Assert.Equal(deletes, ops.OfType<AccountIdentifierSequenceDeleteAggregateBusinessOperation>().Any(a => a.Ids.SequenceEqual(new[] { 4 })));
            Assert.Equal(deletes, ops.OfType<SequenceNumberDeleteAggregateBusinessOperation>().Any(a => a.Ids.SequenceEqual(new[] { 5 })));
            Assert.Equal(creates, ops.OfType<AccountIdentifierSequenceUpdateBusinessOperation>().Any());
        }

        /// <summary>
        /// Moving header B (level 1) under C (level 2) in alpha mode makes B level 3, so its child
        /// D is expected to move from level 2 to level 4.
        /// </summary>
        [Fact]
        public void UpdateItem_in_alpha_mode_sets_the_level_of_a_moved_headers_children()
        {
            var records = new object[] { Projection(3, "C", 2, null), Projection(2, "B", 1, null), Projection(11, "D", 2, 2, isHeader: false) };
            var header = Edited(2, "B", 1, null);
            header.IsHeader = true;
            // Level 2 here is the submitted value; the assertion expects the service to correct it
            // to one below C.
            header.Level = 2;
            header.ParentAccountId = 3;
            // A balance record for account 2 is present, with no amount set.
            var root = AccountTree(true, records.Append(new AccountBalance { AccountId = 2 }).ToArray());

            new AccountService().UpdateItem(root, header, Edited(2, "B", 1, null), null);

            Assert.Equal(3, header.Level);
            // Only the child gets a level update operation; the header's own new level is set on
            // the instance.
            Assert.Equal((11, (short)4), Ops(root).OfType<UpdateAccountLevelBusinessOperation>().Select(a => (a.Id, a.Level)).Single());
        }

        /// <summary>
        /// Posting 100 as a debit to profit and loss account 11 should reach 11, header 2 and root
        /// 1, and be offset by -100 on retained earnings account 50.
        /// </summary>
        [Fact]
        public void UpdateAccountFinancialInfo_posts_each_level_and_a_profit_and_loss_amount_to_retained_earnings()
        {
            var records = Chart().Append(Projection(11, "1-1200", 3, 2, isHeader: false, isProfitAndLoss: true))
                .Append(Projection(50, "3-8000", 1, null, isHeader: false, isCredit: true))
                .Append(Setting(DefaultAccountSettingType.RetainedEarnings, 50)).ToArray();
            // The records are kept so a second tree can be built from them for the period 13 run.
            var root = Tree(records);

            new AccountFinancialService().UpdateAccountFinancialInfo(root, root.GetAccounts()[11], 100, null, null, false,
                new DateTime(2024, 3, 15), false, true, 2);

            Assert.Equal(new Dictionary<int, decimal> { [11] = 100, [2] = 100, [1] = 100, [50] = -100 }, Balances(root));
            var registers = Ops(root).OfType<AccountRegisterUpdateBusinessOperation>().ToList();
            // Registers are updated in chain order, account first and then each parent upward,
            // with the retained earnings account last.
            Assert.Equal(new[] { 11, 2, 1, 50 }, registers.Select(a => a.AccountId));
            // Year and month come from the posting date, and the period 13 column stays 0 because
            // the flag after the date is false.
            Assert.All(registers, a => Assert.Equal((2024, 3, 0m), (a.Year, a.Month, a.Amount13Period)));
            // The unit count of 2 passed in is recorded on the account's own chain, but not on the
            // retained earnings register.
            Assert.Equal(new decimal?[] { 2, 2, 2, null }, registers.Select(a => a.UnitCount));

            // A fresh tree keeps the first run's operations out of this check.
            var period13 = Tree(records);
            new AccountFinancialService().UpdateAccountFinancialInfo(period13, period13.GetAccounts()[11], 40, null, null, false,
                new DateTime(2024, 6, 30), true, true, null);
            // With the period 13 flag true, the 40 goes to the period 13 column and the ordinary
            // amount stays 0, with the opposite sign on retained earnings.
            Assert.Equal(new[] { (11, 0m, 40m), (50, 0m, -40m) },
                Ops(period13).OfType<AccountRegisterUpdateBusinessOperation>().Where(a => a.AccountId is 11 or 50).Select(a => (a.AccountId, a.Amount, a.Amount13Period)));
        }

        /// <summary>
        /// Cases: a debit to a debit account adds 40, a credit to a debit account subtracts it, and
        /// a credit to a credit account adds it. With the profit and loss flag false no balance
        /// moves, yet the register still records 40.
        /// </summary>
        [Theory]
        [InlineData(false, false, true, 40)]
        [InlineData(true, false, true, -40)]
        [InlineData(true, true, true, 40)]
        [InlineData(false, false, false, 0)]
        public void UpdateAccountFinancialInfo_signs_by_side_and_leaves_profit_and_loss_balances_when_asked(
            bool isCreditAmount, bool isCreditAccount, bool updateProfitAndLoss, int expected)
        {
            // The retained earnings setting points at no account, so only account 11 gets a
            // register update and the Single below holds.
            var root = Tree(Projection(11, "4-1000", 1, null, isHeader: false, isCredit: isCreditAccount, isProfitAndLoss: true),
                Setting(DefaultAccountSettingType.RetainedEarnings, null));

            new AccountFinancialService().UpdateAccountFinancialInfo(root, root.GetAccounts()[11], 40, null, null, isCreditAmount,
                new DateTime(2024, 6, 30), true, updateProfitAndLoss, null);

            Assert.Equal(expected, Ops(root).OfType<AccountBalanceUpdateBusinessOperation>().Sum(a => a.Amount));
            var register = Assert.Single(Ops(root).OfType<AccountRegisterUpdateBusinessOperation>());
            // The period 13 amount is the signed amount, or the unsigned 40 when balances are left
            // alone, and the ordinary amount is 0 in every case.
            Assert.Equal((0m, expected == 0 ? 40m : expected), (register.Amount, register.Amount13Period));
        }

        /// <summary>
        /// Account 12 holds currency 6 under header 2. The local dollar setting names account 2 as
        /// the clearing account for foreign postings.
        /// </summary>
        [Fact]
        public void AddToAccountCurrentBalance_posts_foreign_amounts_to_foreign_accounts_and_the_currency_clearing_accounts()
        {
            var root = Tree(Projection(1, "1-0000", 1, null), Projection(2, "1-1000", 2, 1), Projection(12, "1-1300", 3, 2, isHeader: false, currencyId: 6),
                Setting(DefaultAccountSettingType.AustralianDollar, 2), Setting(DefaultAccountSettingType.NonRepresentableCurrency, 40));

            // Posts 80 local and 50 foreign in currency 6 to account 12.
            new AccountFinancialService().AddToAccountCurrentBalance(root, root.GetAccounts()[12], 80, 50, 6, false, true);

            var ops = Ops(root).ToList();
            // The foreign amount goes to the foreign account only once.
            Assert.Equal((12, 50m), ops.OfType<AccountBalanceUpdateForeignBusinessOperation>().Select(a => (a.AccountId, a.AmountForeign)).Single());
            var clearing = Assert.Single(ops.OfType<AccountBalanceForeignUpdateCurrentBalanceForeignBusinessOperation>());
            // Account 2, as the local dollar clearing account, records both the 50 foreign and the
            // 80 local for currency 6.
            Assert.Equal((2, 6, 50m, 80m), (clearing.AccountId, clearing.CurrencyId, clearing.AmountForeign, clearing.Amount));
            // The local 80 goes up the chain from account 12 to 2 to 1, in that order.
            Assert.Equal(new[] { 12, 2, 1 }, ops.OfType<AccountBalanceUpdateBusinessOperation>().Select(a => a.AccountId));
        }

        /// <summary>
        /// Raising a credit profit and loss account's opening balance from 0 to 30 is expected to
        /// reach the account, its header and retained earnings 50. The offset of -30 goes to
        /// historical balancing 60.
        /// </summary>
        [Fact]
        public void OnOpeningBalanceUpdate_of_a_profit_and_loss_account_offsets_current_earnings_and_historical_balancing()
        {
            var root = Tree(Projection(1, "4-0000", 1, null, isCredit: true), Projection(11, "4-1000", 2, 1, isHeader: false, isCredit: true),
                Projection(50, "3-8000", 1, null, isHeader: false, isCredit: true), Projection(60, "3-9000", 1, null, isHeader: false, isCredit: true),
                Setting(DefaultAccountSettingType.RetainedEarnings, 50), Setting(DefaultAccountSettingType.HistoricalBalancing, 60));
            var account = Edited(11, "4-1000", 2, 1);
            account.IsCredit = true;
            account.IsProfitAndLossAccount = true;

            new AccountFinancialService().OnOpeningBalanceUpdate(root, account, 30, 0, true);

            Assert.Equal(new Dictionary<int, decimal> { [11] = 30, [1] = 30, [50] = 30, [60] = -30 }, Balances(root));
            // Account 11 itself gets no conversion opening balance operation, only its header and
            // the two offset accounts.
            Assert.Equal(new Dictionary<int, decimal> { [1] = 30, [50] = 30, [60] = -30 }, OpeningBalances(root));
        }

        /// <summary>
        /// Without a retained earnings setting, postings and opening balances stay on the account's
        /// own chain.
        /// </summary>
        [Fact]
        public void A_profit_and_loss_account_posts_and_takes_an_opening_balance_without_a_retained_earnings_setting()
        {
            var root = Tree(Projection(1, "4-0000", 1, null), Projection(11, "4-1000", 2, 1, isHeader: false, isProfitAndLoss: true));
            var account = Edited(11, "4-1000", 2, 1);
            account.IsProfitAndLossAccount = true;

            new AccountFinancialService().UpdateAccountFinancialInfo(root, root.GetAccounts()[11], 40, null, null, false,
                new DateTime(2024, 6, 30), false, true, null);
            Assert.Equal(new Dictionary<int, decimal> { [11] = 40, [1] = 40 }, Balances(root));

            // Runs on the same tree, so the balances below add the 30 to the earlier 40.
            new AccountFinancialService().OnOpeningBalanceUpdate(root, account, 30, 0, true);

            Assert.Equal(new Dictionary<int, decimal> { [11] = 70, [1] = 70 }, Balances(root));
            // The opening balance operation again goes to the header only, not to account 11.
            Assert.Equal(new Dictionary<int, decimal> { [1] = 30 }, OpeningBalances(root));
        }

        /// <summary>
        /// Account 11 names parent 9, which is not in the tree.
        /// </summary>
        [Fact]
        public void AddToParentOpeningBalance_fails_when_the_parent_is_missing()
        {
            var root = Tree(Projection(11, "1-1300", 2, 9, isHeader: false));

            var error = Assert.Throws<HuxleyDataException>(() =>
                new AccountFinancialService().AddToParentOpeningBalance(root, root.GetAccounts()[11], 10, false, true));

            // Here the failure is a data error carrying the record-not-found code rather than a
            // separate exception type.
            Assert.Equal(ExceptionCodes.RecordNotFound, error.Code);
        }

        /// <summary>
        /// The next number is the last plus one, so 41 gives 42. At the maximum it wraps: 999 of
        /// 999 gives 1. The spaced prefix " CHQ " is expected back trimmed, so D6 gives
        /// "CHQ000042".
        /// </summary>
        [Theory]
        [InlineData(41, 999, "CHQ000042")]
        [InlineData(999, 999, "CHQ000001")]
        public void IncrementAndReturnFormattedValue_issues_the_next_cheque_number(long lastNumber, long maxValue, string expected)
        {
            var root = Tree(Sequence(30, lastNumber, maxValue, " CHQ "));

            var number = new AccountIdentifierSequenceService().IncrementAndReturnFormattedValue(root, 30);

            Assert.Equal(expected, number);
            // Issuing a number is expected to add one change operation to the root and nothing
            // else.
            var changed = Assert.IsType<AccountIdentifierSequenceChangedBusinessOperation>(Assert.Single(root.Children).Item);
            // The stored last number is the expected string minus its three-letter prefix, so 42
            // or 1.
            Assert.Equal(long.Parse(expected.Substring(3)), changed.SequenceNumber.LastNumber);
            // The existing sequence record 4 is updated in place, so it is not marked new.
            Assert.Equal((30, 4, false), (changed.AccountIdentifierSequence.AccountId, changed.AccountIdentifierSequence.Id, changed.AccountIdentifierSequence.IsNew));
        }

        /// <summary>
        /// A blank prefix with a six-digit maximum is expected to widen the maximum and empty the
        /// prefix; with prefix "A" neither changes.
        /// </summary>
        [Theory]
        [InlineData(999999, "  ", 9999999999999, "")]
        [InlineData(999999, "A", 999999, "A")]
        public void GetAccountIdentifierSequence_widens_the_old_six_digit_sequence(long maxValue, string prefix, long expectedMax, string expectedPrefix)
        {
            var sequence = new AccountIdentifierSequenceService().GetAccountIdentifierSequence(Tree(Sequence(30, 1, maxValue, prefix)), 30);

            Assert.Equal((expectedMax, expectedPrefix), (sequence.MaxValue, sequence.Prefix));
        }

        /// <summary>
        /// With no sequence record, a default is built for the account with id 0, last number 0 and
        /// the wide maximum.
        /// </summary>
        [Fact]
        public void GetAccountIdentifierSequence_makes_a_default_for_an_account_without_one()
        {
            var sequence = new AccountIdentifierSequenceService().GetAccountIdentifierSequence(Tree(), 30);

            Assert.Equal((0, 30, 0L, 9999999999999L, 2), (sequence.Id, sequence.AccountId.Value, sequence.LastNumber, sequence.MaxValue, sequence.EventType));
        }

        /// <summary>
        /// Last number 41; the file has already used 42 and 44 on account 30, and a payment in this
        /// batch holds 43. With the warning on, the service must skip all three and issue 45; with
        /// it off it simply issues 42.
        /// </summary>
        [Theory]
        [InlineData(true, "CHQ000045")]
        [InlineData(false, "CHQ000042")]
        public void UpdateChequeNumbers_skips_numbers_already_used_when_duplicates_are_warned(bool warnDuplicateCheque, string expected)
        {
            var root = Tree(Sequence(30, 41), Make<ICompanyPreferencesValidationProjection>(a => a.WarnDuplicateCheque = warnDuplicateCheque),
                Make<IAllocatedAccountIdentifierSequenceNumberProjection>(a =>
                {
                    a.AccountId = 30;
                    a.EventIds = new[] { "CHQ000042", "CHQ000044" };
                }));
            IEmployeePaymentEvent Payment(int? accountId, string eventId)
            {
                var payment = New<IEmployeePaymentEvent>();
                payment.AccountId = accountId;
                payment.EventId = eventId;
                return payment;
            }

            // The second payment keeps its own number, and the third has no account, so it gets no
            // number.
            var payments = new[] { Payment(30, null), Payment(30, "CHQ000043"), Payment(null, null) };
            new AccountIdentifierSequenceService().UpdateChequeNumbers(root, payments);

            Assert.Equal(new[] { expected, "CHQ000043", null }, payments.Select(a => a.EventId));
            // Numbering the batch adds a single operation to the root.
            Assert.Single(root.Children);
        }

        /// <summary>
        /// Schedule record 7 repeats a given number of times and starts with three remaining by
        /// default.
        /// </summary>
        private static IScheduleProjection Schedule(ScheduleFrequency frequency, string startDate, string nextDue, int remainingTimes = 3, string nextDue2 = null) =>
            Make<IScheduleProjection>(a =>
            {
                a.Id = 7;
                a.Frequency = frequency;
                a.StartDate = DateTime.Parse(startDate);
                a.NextDue = DateTime.Parse(nextDue);
                a.NextDue2 = nextDue2 == null ? (DateTime?)null : DateTime.Parse(nextDue2);
                a.Recurrence = RepetitionType.UntilSpecifiedNoOfTimes;
                a.RemainingTimes = remainingTimes;
            });

        /// <summary>
        /// Monthly schedules return to the start day after a short month: day 31 steps to day 29 of
        /// February and then back to day 31, and day 30 back to day 30. Weekly adds seven days to
        /// the current due date.
        /// </summary>
        [Theory]
        [InlineData(ScheduleFrequency.Monthly, "2024-01-31", "2024-02-29", "2024-03-31")]
        [InlineData(ScheduleFrequency.Monthly, "2024-01-30", "2024-02-29", "2024-03-30")]
        [InlineData(ScheduleFrequency.Weekly, "2024-01-30", "2024-02-27", "2024-03-05")]
        public void PerformReschedule_computes_the_next_due_date(ScheduleFrequency frequency, string startDate, string nextDue, string expected)
        {
            // The occurrence date is expected back as the last due date, and the remaining count
            // drops from 3 to 2.
            var occurred = new DateTime(2024, 2, 27);

            var payload = new ScheduleService().PerformReschedule(Schedule(frequency, startDate, nextDue), occurred);

            Assert.Equal((7, occurred, 2, DateTime.Parse(expected)), (payload.RecordId, payload.LastDue.Value, payload.RemainingTimes.Value, payload.NextDue.Value));
        }

        /// <summary>
        /// Each case starts with zero remaining and no occurrence. Quarterly from a month's end
        /// stays on month ends, and a start on 29 February returns to 29 February in a leap year.
        /// Monthly from the end of February goes to 31 March, and Daily at the last representable
        /// date stays put instead of overflowing.
        /// </summary>
        [Theory]
        [InlineData(ScheduleFrequency.Quarterly, "2024-01-31", "2024-01-31", "2024-04-30")]
        [InlineData(ScheduleFrequency.Tridaily, "2024-01-01", "2024-01-01", "2024-01-22")]
        [InlineData(ScheduleFrequency.Yearly, "2020-02-29", "2023-02-28", "2024-02-29")]
        [InlineData(ScheduleFrequency.Monthly, "2025-02-28", "2025-02-28", "2025-03-31")]
        [InlineData(ScheduleFrequency.Daily, "9999-12-31", "9999-12-31", "9999-12-31")]
        public void PerformReschedule_keeps_month_ends_and_stops_at_the_last_date(ScheduleFrequency frequency, string startDate, string nextDue, string expected)
        {
            var payload = new ScheduleService().PerformReschedule(Schedule(frequency, startDate, nextDue, 0), null);

            Assert.Equal(DateTime.Parse(expected), payload.NextDue);
            // With zero remaining, the payload carries no remaining count at all.
            Assert.Null(payload.RemainingTimes);
        }

        /// <summary>
        /// The second due date becomes the next due date, and the old first date moves on one month
        /// to become the second.
        /// </summary>
        [Fact]
        public void PerformReschedule_semimonthly_swaps_the_two_dates()
        {
            var payload = new ScheduleService().PerformReschedule(Schedule(ScheduleFrequency.Semimonthly, "2024-01-01", "2024-01-01", nextDue2: "2024-01-15"), null);

            Assert.Equal((new DateTime(2024, 1, 15), new DateTime(2024, 2, 1)), (payload.NextDue.Value, payload.NextDue2.Value));
        }

        [Fact]
        public void Preferences_default_form_and_contact_log_services_save_what_they_are_given()
        {
            var preferences = New<IIntCompanyPreferences>();
            var form = New<ICompanyDefaultForm>();
            // GetNewItem is given card id 12, which the saved contact log is expected to carry.
            var contactLog = new ContactLogService().GetNewItem(Tree(), 12);
            var root = Tree();

            new PreferencesService().InsertItem(root, preferences);
            new CompanyDefaultFormService().InsertItem(root, form);
            new ContactLogService().InsertItem(root, contactLog);

            var saves = root.Children.Select(a => a.Item).ToList();
            Assert.Same(preferences, Assert.IsType<SaveAggregateBusinessOperation<IIntCompanyPreferences>>(saves[0]).Instance);
            Assert.Same(form, Assert.IsType<SaveAggregateBusinessOperation<ICompanyDefaultForm>>(saves[1]).Instance);
            Assert.Equal(12, Assert.IsType<SaveAggregateBusinessOperation<IContactLog>>(saves[2]).Instance.CardId);
            // Each of these services saves exactly the item it was given, with no further steps
            // under it.
            Assert.All(root.Children, a => Assert.Empty(a.Children));
        }

        /// <summary>
        /// A contact log is expected only when the preference to log cheques is on and the payment
        /// names a card.
        /// </summary>
        [Theory]
        [InlineData(true, 5, true)]
        [InlineData(false, 5, false)]
        [InlineData(true, null, false)]
        public void AddContactLog_logs_a_payment_with_a_card_when_the_company_logs_cheques(bool autoLogForCheques, int? cardId, bool logs)
        {
            var root = Tree(Make<ICompanyPreferencesProjection>(a => a.AutoLogForCheques = autoLogForCheques));
            var payment = New<ISAPICashPaymentEvent>();
            payment.CardId = cardId;
            payment.EventId = "7";
            // The amount of 100 plus the effective tax of 10 gives the 110 that the note must
            // show.
            payment.Amount = New<VALNEVIK.Huxley.API.Core.IAmount>();
            ((dynamic)payment.Amount).Value = 100m;
            payment.EffectiveTaxAmount = 10;

            payment.AddContactLog(root);

            var saved = root.Children.Select(a => a.Item).OfType<SaveAggregateBusinessOperation<IContactLog>>().SingleOrDefault();
            Assert.Equal(logs, saved != null);
            if (logs)
            {
                Assert.Equal((5, true), (saved.Instance.CardId, saved.Instance.IsNew));
                // The pattern accepts any currency symbol and either decimal separator, since the
                // amount is formatted for the current culture.
                Assert.Matches(@"^Paid \D*110[.,]00\D*; ID No\. 7$", saved.Instance.Notes);
            }
        }

        [Fact]
        public void GetCompanySettings_copies_the_super_status()
        {
            var settings = Make<ICompanySettingsProjection>(a => a.SuperStatus = 3);

            // Only the super status is checked as copied from the settings record.
            Assert.Equal(3, new CompanySettingsService().GetCompanySettings(Tree(settings)).SuperStatus);
        }
    }
}
