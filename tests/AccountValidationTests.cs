/*
 * Tests the account rules that run before saving and before deleting an account. Each test builds
 * a scope with AccountScope, holding the given records, the identifier preference, the header
 * account 1-0000 and empty linked order and quote id lists. It runs AccountValidator or
 * AccountDeleteValidator on an Account built here and keeps only the results whose code is not
 * Success. AssertFailures then requires exactly the expected codes, in any order, with the three
 * guard codes at warning severity and every other failure at error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>An account record of the company file, read both ways the rules read it.</summary>
    public interface ISavedAccount : IAccountProjection, IAccountValidationProjection
    {
    }

    /// <summary>
    /// Lets one made preferences record answer both the service and the validation reads of the
    /// company preferences.
    /// </summary>
    public interface ISavedPreferences : ICompanyPreferencesProjection, ICompanyPreferencesValidationProjection
    {
    }

    public class AccountValidationTests
    {
        /// <summary>
        /// The only codes AssertFailures accepts as warnings; any other failure, even one whose
        /// code name ends in Warning such as the bank subtype transaction code, must come back as
        /// an error.
        /// </summary>
        private static readonly ValidationCodes[] WarningGuards =
        {
            ValidationCodes.AccountCannotBeParentWarning,
            ValidationCodes.AccountBankSubTypeCannotChangeWarning,
            ValidationCodes.AccountCreditSubTypeCannotChangeWarning,
        };

        /// <summary>An account as the host loads it: its tracked values are the ones it has.</summary>
        private static Account Account(int id, string identifier, AccountType type = AccountType.Asset, SubAccountType subType = SubAccountType.Bank, bool isHeader = false, int level = 2)
        {
            // Id 0 makes the account new. Parent 1 is the header 1-0000 that AccountScope always
            // adds, and the subtype defaults to Bank, which the subtype cases rely on.
            var account = new Account
            {
                Id = id, IsNew = id == 0, Identifier = identifier, AccountName = "Cheque Account", AccountType = type, SubType = subType,
                IsHeader = isHeader, Level = level, ParentAccountId = 1, TaxCodeId = 1, IsVisible = true, IsBalanceSheetAccount = true,
            };
            // Tracked values equal the current ones, so only the side a test changes counts as an
            // edit.
            account.TrackedIsHeader.Value = isHeader;
            account.TrackedSubType.Value = subType;
            return account;
        }

        private static ISavedAccount Saved(int id, string identifier, AccountType type = AccountType.Asset, bool isHeader = false) =>
            Make<ISavedAccount>(a => { a.Id = id; a.Identifier = identifier; a.AccountType = type; a.IsHeader = isHeader; a.IsVisible = true; });

        /// <summary>
        /// A journal with one line on the given account; passing an id that no account here has
        /// gives a journal that uses nothing under test.
        /// </summary>
        private static IJournalTransaction JournalOn(int accountId) =>
            Make<IJournalTransaction>(t => t.JournalLines.Add(Make<IJournalLine>(l => l.AccountId = accountId)));

        private static ISAPIAccountBalance Balance(int accountId, decimal balance) =>
            Make<ISAPIAccountBalance>(b => { b.AccountId = accountId; b.CurrentBalance = balance; });

        private static IDefaultAccountSettingValidationProjection DefaultAccount(DefaultAccountSettingType type, int accountId) =>
            Make<IDefaultAccountSettingValidationProjection>(s => { s.SettingType = type; s.AccountId = accountId; });

        /// <summary>
        /// The host's part for accounts: the company file (the header 1-0000 and the given records),
        /// the preference for alphanumeric identifiers and the (empty) order and quote account lists.
        /// </summary>
        private static ScopedDictionary AccountScope(bool useAlphaIdentifiers, params object[] records)
        {
            var preferences = Make<ISavedPreferences>(p => p.UseAlphaAccountIdentifier = useAlphaIdentifiers);
            // The header 1-0000 is added last to every scope, so the default parent 1 always
            // resolves.
            var context = Scope(records.Concat(new object[] { preferences, Saved(1, "1-0000", isHeader: true) }).ToArray());
            // All four linked id lists are set empty; the sale quote case later replaces the quote
            // list with account 2.
            foreach (var key in new[] { SBSScopedValues.LinkedSpecIds, SBSScopedValues.LinkedSalariesIds, SBSScopedValues.LinkedSquIds, SBSScopedValues.LinkedOqIds })
            {
                context.SetScopedValue((ScopedValues)key, Enumerable.Empty<int>());
            }

            return context;
        }

        /// <summary>
        /// Success results are dropped, so an empty list means every rule passed.
        /// </summary>
        private static List<IValidationResult> Failures(IEnumerable<IValidationResult> results) =>
            results.Where(a => a.Code != ValidationCodes.Success).ToList();

        /// <summary>
        /// The failures are exactly the expected codes; the bank and credit guards come back as
        /// warnings, everything else as errors.
        /// </summary>
        private static void AssertFailures(IEnumerable<IValidationResult> results, params ValidationCodes[] expected)
        {
            var failures = Failures(results);
            // Both sides are sorted, so the codes must match exactly but in any order, and a
            // duplicate code would fail.
            Assert.Equal(expected.OrderBy(a => a), failures.Select(a => a.Code).OrderBy(a => a));
            Assert.All(failures, a => Assert.Equal(WarningGuards.Contains(a.Code) ? Severity.Warning : Severity.Error, a.Severity));
        }

        [Fact]
        public void Validate_passes_a_good_new_detail_account()
        {
            // The count of 53 covers every rule's result, successes included, so adding or
            // removing a save rule changes it.
            var results = new AccountValidator().ValidateAggregate(AccountScope(false, Saved(2, "1-1200")), Account(0, "1-1100")).ToList();

            Assert.Equal(53, results.Count);
            Assert.All(results, a => Assert.Equal(ValidationCodes.Success, a.Code));
        }

        [Theory]
        [InlineData("duplicate identifier", "Identifier", ValidationCodes.P_TMC_AccountIdentifierMustBeUnique)]
        [InlineData("long name", "AccountName", ValidationCodes.ExceedsMaxLength)]
        [InlineData("header with transactions", "IsHeader", ValidationCodes.P_TMC_AccountHeaderIsUsedOnTransactions, ValidationCodes.AccountCannotBeParentWarning)]
        [InlineData("bank becomes credit", "SubType", ValidationCodes.AccountBankSubTypeCannotChangeWarning)]
        [InlineData("credit becomes bank", "SubType", ValidationCodes.AccountCreditSubTypeCannotChangeWarning)]
        [InlineData("bank with transactions becomes credit", "SubType", ValidationCodes.AccountBankSubTypeCannotChangeTransactionWarning, ValidationCodes.AccountBankSubTypeCannotChangeWarning)]
        [InlineData("default invoice bank becomes credit", "SubType", ValidationCodes.AccountSubtypeChangeFailedDueDefaultInvoicing, ValidationCodes.AccountIsLinkedAndTypeChangeNotAllowed, ValidationCodes.AccountBankSubTypeCannotChangeWarning)]
        public void Validate_fails_a_faulty_account_with_its_code(string fault, string property, params ValidationCodes[] expected)
        {
            // By default the test edits saved account 2, which has a zero balance record.
            var account = Account(2, "1-1200");
            var records = new List<object> { Saved(2, "1-1200"), Balance(2, 0m) };
            switch (fault)
            {
                case "duplicate identifier":
                    // A new account takes identifier 1-1200, which saved account 2 already holds.
                    account = Account(0, "1-1200");
                    break;
                case "long name":
                    account = Account(0, "1-1100");
                    // The 61-character name is expected to exceed the name's maximum length.
                    account.AccountName = new string('n', 61);
                    break;
                case "header with transactions":
                    // Turning a detail account that a journal uses into a header also raises the
                    // warning that it cannot become a parent.
                    account.IsHeader = true;
                    records.Add(JournalOn(2));
                    break;
                case "credit becomes bank":
                    // Current subtype Bank from the Account default, tracked Credit: a change from
                    // credit to bank.
                    account.TrackedSubType.Value = SubAccountType.Credit;
                    break;
                default:
                    account.SubType = SubAccountType.Credit;
                    // Current Credit, tracked Bank. The default case links account 2 as the
                    // default invoice account. Otherwise a journal is added on account 2 when the
                    // fault mentions transactions, or on account 9 so that a journal exists
                    // without touching account 2.
                    records.Add(fault.StartsWith("default") ? DefaultAccount(DefaultAccountSettingType.Invoice, 2) : JournalOn(fault.Contains("transactions") ? 2 : 9));
                    break;
            }

            var results = new AccountValidator().Validate(AccountScope(false, records.ToArray()), account);

            AssertFailures(results, expected);
            // Every failure in a case is reported against the single property named in that case.
            Assert.All(Failures(results), a => Assert.Equal(property, a.PropertyName));
        }

        /// <summary>
        /// Cases: a new level 1 account, a system account at level 1 with a parent, level 0 on an
        /// existing account, a new level 0 account that passes, level 5, a header at level 4 that
        /// also fails the root-level header rule, and a header at level 3 that passes.
        /// </summary>
        [Theory]
        [InlineData(0, 1, false, false, null, ValidationCodes.P_TMC_UserCannotCreateSystemLevelAccount)]
        [InlineData(2, 1, false, true, 1, ValidationCodes.SystemAccountNotAllowRelation)]
        [InlineData(2, 0, false, false, 1, ValidationCodes.P_TMC_UserCannotDecreaseParentAccountLowerThanFirstLevel)]
        [InlineData(0, 0, false, false, 1)]
        [InlineData(2, 5, false, false, 1, ValidationCodes.P_TMC_AccountLevelGreaterThanMax)]
        [InlineData(2, 4, true, false, 1, ValidationCodes.P_TMC_AccountLevelGreaterThanMax, ValidationCodes.RootLevelAccountNotHeader)]
        [InlineData(2, 3, true, false, 1)]
        public void Validate_checks_the_account_level(int id, int level, bool isHeader, bool isSystem, int? parentId, params ValidationCodes[] expected)
        {
            // New accounts use the unused 1-1100, so the unique identifier rule stays quiet.
            var account = Account(id, id == 0 ? "1-1100" : "1-1200", isHeader: isHeader, level: level);
            account.IsSystem = isSystem;
            account.ParentAccountId = parentId;

            // The saved record matches the header flag, so no header or detail change is seen.
            AssertFailures(new AccountValidator().Validate(AccountScope(false, Saved(2, "1-1200", isHeader: isHeader)), account), expected);
        }

        /// <summary>
        /// In alpha mode a ten-character identifier passes, while eleven characters or an empty one
        /// only warn. In numeric mode an empty or non-numeric identifier fails, and "2-1100" fails
        /// for an asset account whose identifiers elsewhere here start with 1.
        /// </summary>
        [Theory]
        [InlineData(true, "CHEQUEACC1")]
        [InlineData(true, "CHEQUEACC12", ValidationCodes.InvalidAccountNumberFormatWarning)]
        [InlineData(true, "", ValidationCodes.AlphaAccountNumberMissingWarning)]
        [InlineData(false, "", ValidationCodes.AccountIdentifierMandatoryForNonAlphaNumericIDAccountType)]
        [InlineData(false, "CHQ", ValidationCodes.InvalidAccountIdForDictionaryAccount)]
        [InlineData(false, "2-1100", ValidationCodes.DictionaryIsAccountTypeForThisIdFormat)]
        public void Validate_checks_the_identifier_format_the_preference_asks_for(bool useAlphaIdentifiers, string identifier, params ValidationCodes[] expected)
        {
            var results = new AccountValidator().Validate(AccountScope(useAlphaIdentifiers), Account(0, identifier));

            AssertFailures(results, expected);
            Assert.All(Failures(results), a => Assert.Equal("Identifier", a.PropertyName));
        }

        /// <summary>
        /// Same edit as the header with transactions case, but the alphanumeric preference adds a
        /// further failure for the header change itself.
        /// </summary>
        [Fact]
        public void Validate_lets_the_alphanumeric_preference_block_any_header_detail_change()
        {
            var account = Account(2, "1-1200");
            account.IsHeader = true;

            AssertFailures(new AccountValidator().Validate(AccountScope(true, Saved(2, "1-1200"), Balance(2, 0m), JournalOn(2)), account),
                ValidationCodes.P_TMC_AccountHeaderIsUsedOnTransactions, ValidationCodes.AccountCannotBeParentWarning, ValidationCodes.AccountTypeHeaderChange);
        }

        /// <summary>
        /// Parent 1 is the asset header from the scope and passes. No parent or the missing 7 must
        /// name a parent, liability header 3 has the wrong type, and asset detail 4 is not a
        /// header.
        /// </summary>
        [Theory]
        [InlineData(1, null)]
        [InlineData(null, ValidationCodes.ParentAccountMustSpecifyDictionaryParentIfAlphaNumericPreferenceIsOn)]
        [InlineData(7, ValidationCodes.ParentAccountMustSpecifyDictionaryParentIfAlphaNumericPreferenceIsOn)]
        [InlineData(3, ValidationCodes.AlphaAccountParentMustHaveSameAccountType)]
        [InlineData(4, ValidationCodes.AlphaAccountsParentMustBeAHeader)]
        public void Validate_needs_a_header_parent_of_the_same_type_under_alphanumeric_identifiers(int? parentId, ValidationCodes? expected)
        {
            var account = Account(0, "CHQ");
            account.ParentAccountId = parentId;
            var context = AccountScope(true, Saved(3, "LIAB", AccountType.Liability, isHeader: true), Saved(4, "SAV"));

            var failures = Failures(new AccountValidator().Validate(context, account));

            Assert.Equal(expected.HasValue ? new[] { expected.Value } : new ValidationCodes[0], failures.Select(a => a.Code));
            Assert.All(failures, a => Assert.Equal("ParentPtr", a.PropertyName));
        }

        /// <summary>
        /// The rules are evaluated twice to show that DefaultFailureCode reflects the latest failed
        /// evaluation: the empty identifier fails first, then "CHQ" fails with the invalid-id code.
        /// In the same way a type-mismatched parent is followed by a missing parent.
        /// </summary>
        [Fact]
        public void A_reused_identifier_or_parent_rule_reports_the_code_of_its_own_failure()
        {
            var identifierRule = new AccountNonAlphaNumericIdentifierFormatRule();
            var numeric = AccountScope(false);
            identifierRule.Evaluate(numeric, Account(0, ""));
            Assert.False(identifierRule.Evaluate(numeric, Account(0, "CHQ")));
            Assert.Equal(ValidationCodes.InvalidAccountIdForDictionaryAccount, identifierRule.DefaultFailureCode);

            var parentRule = new AccountParentAlphaNumericRule();
            var alpha = AccountScope(true, Saved(3, "LIAB", AccountType.Liability, isHeader: true));
            var account = Account(0, "CHQ");
            account.ParentAccountId = 3;
            parentRule.Evaluate(alpha, account);
            account.ParentAccountId = null;
            Assert.False(parentRule.Evaluate(alpha, account));
            Assert.Equal(ValidationCodes.ParentAccountMustSpecifyDictionaryParentIfAlphaNumericPreferenceIsOn, parentRule.DefaultFailureCode);
        }

        /// <summary>
        /// An account that names itself as parent is expected to fail with the code shown, on its
        /// own.
        /// </summary>
        [Fact]
        public void Validate_fails_an_account_that_is_its_own_parent()
        {
            var account = Account(2, "1-1200");
            account.ParentAccountId = 2;

            AssertFailures(new AccountValidator().Validate(AccountScope(false, Saved(2, "1-1200")), account), ValidationCodes.P_TMC_AccountTypeCannotBeStatistical);
        }

        /// <summary>
        /// The opening balance of a profit and loss expense account changes to 100. Only the most
        /// recent of the three conversion dates is expected to let it through, given the fiscal
        /// year start, last fiscal month 6 and current fiscal year 2021.
        /// </summary>
        [Theory]
        [InlineData("2019-09-01", true)]
        [InlineData("2018-09-01", false)]
        [InlineData("2018-07-01", false)]
        public void Validate_lets_a_profit_and_loss_opening_balance_change_only_after_a_recent_conversion(string convertDate, bool passes)
        {
            var account = Account(2, "6-1200", AccountType.Expense);
            account.IsProfitAndLossAccount = true;
            account.OpeningBalance.Value = 100m;
            var properties = Make<IAccountingPropertiesProjection>(p =>
            {
                p.ConvertDate = DateTime.Parse(convertDate);
                p.StartOfFinancialYear = new DateTime(2018, 7, 1);
                p.LastFiscalMonth = 6;
                p.CurrentFiscalYear = 2021;
            });

            var results = new AccountValidator().Validate(AccountScope(false, Saved(2, "6-1200", AccountType.Expense), properties), account);

            AssertFailures(results, passes ? new ValidationCodes[0] : new[] { ValidationCodes.AccountOpeningBalanceChangeExceedsNumberOfPossibleAdjustmentPeriods });
        }

        /// <summary>
        /// A header used by a payroll category fails, unless a product code record is added to the
        /// scope, which lets it pass.
        /// </summary>
        [Theory]
        [InlineData(null, false)]
        [InlineData(ProductCode.MoneyManager, true)]
        public void Validate_keeps_a_header_off_payroll_categories_unless_the_product_has_no_payroll(ProductCode? product, bool passes)
        {
            var records = new List<object> { Saved(2, "1-1200", isHeader: true), Make<IPayrollCategoryProjection>(p => p.AccountId = 2) };
            if (product.HasValue)
            {
                // The product code value itself is added as a record of the scope.
                records.Add(product.Value);
            }

            var results = new AccountValidator().Validate(AccountScope(false, records.ToArray()), Account(2, "1-1200", isHeader: true));

            AssertFailures(results, passes ? new ValidationCodes[0] : new[] { ValidationCodes.P_TMC_HeaderCantBeLinkedToPayrollCategory });
        }

        [Fact]
        public void Validate_before_delete_passes_an_unused_account()
        {
            // The delete validator reports 26 results for an unused account with a zero balance
            // record, all of them successes.
            var results = new AccountDeleteValidator().ValidateAggregate(AccountScope(false, Saved(2, "1-1200"), Balance(2, 0m)), Account(2, "1-1200")).ToList();

            Assert.Equal(26, results.Count);
            Assert.All(results, a => Assert.Equal(ValidationCodes.Success, a.Code));
        }

        [Theory]
        [InlineData("journal transaction", ValidationCodes.AccountHasLinkedJournalTransactions)]
        [InlineData("balance", ValidationCodes.AccountDeleteCurrentBalanceValuesMustBeZero)]
        [InlineData("item", ValidationCodes.AccountDeleteInUsedByInventory)]
        [InlineData("sale line", ValidationCodes.AccountHasLinkedSaleOrPurchaseOrders)]
        [InlineData("sale quote", ValidationCodes.AccountHasLinkedSaleOrPurchaseOrders)]
        [InlineData("register", ValidationCodes.AccountDeleteRegisterValuesMustBeZero)]
        [InlineData("tax code", ValidationCodes.TaxCodeHasLinkedAccount)]
        [InlineData("default account", ValidationCodes.DefaultAccountsCannotBeDeleted)]
        [InlineData("payroll category", ValidationCodes.AccountDeleteInUsedByPayrollCategory)]
        [InlineData("employee wages", ValidationCodes.AccountDeleteInUsedByCustomeSellingDetails)]
        [InlineData("bank feed rule", ValidationCodes.AccountDeleteCannotDeleteBankFeedByAccount)]
        [InlineData("profit split", ValidationCodes.AccountDeleteInUsedByProfitSplitSetup)]
        [InlineData("system level", ValidationCodes.AccountCannotAddChildLevelUnderHeaderType)]
        public void Validate_before_delete_fails_an_account_in_use_with_its_code(string use, ValidationCodes expected)
        {
            // Only the system level case drops the account to level 1.
            var account = Account(2, "1-1200", level: use == "system level" ? 1 : 2);
            // Only the balance case gives the account a nonzero balance of 150.
            var records = new List<object> { Saved(2, "1-1200"), Balance(2, use == "balance" ? 150m : 0m) };
            switch (use)
            {
                case "journal transaction": records.Add(JournalOn(2)); break;
                case "item": records.Add(Make<IItemProjection>(i => i.IncomeAccountId = 2)); break;
                case "sale line": records.Add(Make<IBusinessEventProjection>(e => { e.BusinessEventType = BusinessEventOfType.Sale; e.EventLines.Add(Make<IBusinessEventLineProjection>(l => l.AccountId = 2)); })); break;
                // A register with activity 10 on account 2 is a nonzero register value.
                case "register": records.Add(Make<IAccountRegister>(r => { r.AccountId = 2; r.Activity = 10m; })); break;
                case "tax code": records.Add(Make<ITaxCodeProjection>(t => { t.Id = 5; t.PaidAccountId = 2; })); break;
                case "default account": records.Add(DefaultAccount(DefaultAccountSettingType.Tax, 2)); break;
                case "payroll category": records.Add(Make<IPayrollCategoryProjection>(p => p.ExpenseAccountId = 2)); break;
                case "employee wages": records.Add(Make<IEmployeePayrollDetailProjection>(p => p.WagesExpenseAccountId = 2)); break;
                case "bank feed rule": records.Add(Make<IBankFeedRuleAllocation>(r => r.AccountId = 2)); break;
                case "profit split": records.Add(Make<Huxley.API.Entities.ProfitSplit.IProfitSplitAllocation>(p => p.RetainedEarningsAccountRecordId = 2)); break;
            }

            var context = AccountScope(false, records.ToArray());
            // A sale quote link comes through the scoped quote id list rather than through a
            // record.
            if (use == "sale quote")
            {
                context.SetScopedValue((ScopedValues)SBSScopedValues.LinkedSquIds, new[] { 2 });
            }

            AssertFailures(new AccountDeleteValidator().Validate(context, account), expected);
        }

        /// <summary>
        /// The employee wages link that blocks a delete under the default region is expected to be
        /// allowed once the scope's region is set to New Zealand.
        /// </summary>
        [Fact]
        public void Validate_before_delete_lets_an_employee_wages_account_go_outside_Australia()
        {
            var context = AccountScope(false, ComplianceRegion.NewZealand, Saved(2, "1-1200"), Make<IEmployeePayrollDetailProjection>(p => p.WagesExpenseAccountId = 2));

            Assert.Empty(Failures(new AccountDeleteValidator().Validate(context, Account(2, "1-1200"))));
        }

        /// <summary>
        /// A header with a register adjustment of -5 passes when the skip value is absent, and
        /// fails once the scope sets it to false.
        /// </summary>
        [Theory]
        [InlineData(true, null, true)]
        [InlineData(true, false, false)]
        public void Validate_before_delete_skips_the_register_values_of_a_header_unless_told_not_to(bool isHeader, bool? skipHeaders, bool passes)
        {
            var context = AccountScope(false, Saved(2, "1-1200", isHeader: isHeader), Make<IAccountRegister>(r => { r.AccountId = 2; r.Adjustment = -5m; }));
            if (skipHeaders.HasValue)
            {
                context.SetScopedValue(ScopedValues.SkipDeleteRegisterValuesOfHeaderAccountsRule, skipHeaders.Value);
            }

            var failures = Failures(new AccountDeleteValidator().Validate(context, Account(2, "1-1200", isHeader: isHeader)));

            Assert.Equal(passes ? new ValidationCodes[0] : new[] { ValidationCodes.AccountDeleteRegisterValuesMustBeZero }, failures.Select(a => a.Code));
        }
    }
}
