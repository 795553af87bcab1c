/*
 * Exercises a set of company-file validators through xUnit: super payments, super funds, profit
 * splits, year-end rollover, and company email and SMS settings. Each test builds the entity under
 * test and its supporting records with Make, hands the records to a validation context from Scope,
 * runs a validator's Validate or ValidateAggregate, and compares the returned codes. Failures
 * drops Success results and sorts what is left, so assertions do not depend on rule order. Set
 * changes one property of a ready-made fixture by reflection, so each case starts from a passing
 * baseline and breaks a single thing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ApplicationServices.Container;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;
using IEmailMessage = VALNEVIK.Huxley.API.ApplicationServices.Notification.IEmailMessage;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    public class SuperProfitCompanyValidationTests
    {
        /// <summary>Sets a property, or one of a nested record ("Address.State").</summary>
        private static void Set(object target, string path, object value)
        {
            // A path with no dot gives one name, so the loop runs zero times and the property is
            // set directly on target. For example, "Address.State" splits into Address and State:
            // the loop reads Address, and State is then set on that address.
            var names = path.Split('.');
            foreach (var name in names.Take(names.Length - 1))
            {
                // Each intermediate property value becomes the new target. An unknown name makes
                // GetProperty return null, and a null intermediate value leaves target null;
                // either way the next call throws NullReferenceException.
                target = target.GetType().GetProperty(name).GetValue(target);
            }

            // The value must already be assignable to the property's type. The tests pass values
            // that match, such as a boxed DateTime? or int, or null for reference and nullable
            // properties.
            target.GetType().GetProperty(names.Last()).SetValue(target, value);
        }

        /// <summary>
        /// Duplicate codes are kept. An empty list means the entity passed. Because the list is
        /// sorted ascending, expected arrays elsewhere are put through OrderBy so they can be
        /// compared element by element.
        /// </summary>
        private static List<ValidationCodes> Failures(IEnumerable<IValidationResult> results) =>
            results.Where(a => a.Code != ValidationCodes.Success).Select(a => a.Code).OrderBy(a => a).ToList();

        private static IAmount Amount(decimal value) => Make<IAmount>(new { Value = value });

        /// <summary>
        /// The identifier and name default to null. The profit-split tests fill them in because one
        /// failure message reports them.
        /// </summary>
        private static IAccountValidationProjection Account(int id, AccountType type, SubAccountType subType = SubAccountType.Bank, string identifier = null, string name = null) =>
            Make<IAccountValidationProjection>(new { Id = id, AccountType = type, SubType = subType, Identifier = identifier, Name = name });

        // ---- Super payments ---------------------------------------------------------------------

        private const int LineId = 10;

        /// <summary>
        /// Each instance is a new, fully valid super payment: one event with one line, plus every
        /// record its validator looks up. Ids link the records: the line, summary and employee all
        /// use LineId; CardId 5 matches Card; PayrollCategoryId 7 matches Category; fund 3 appears
        /// on both the summary and the line; and accounts 1 and 2 match the event's and the line's
        /// AccountId.
        /// </summary>
        private sealed class SuperPayment
        {
            /// <summary>
            /// FundType 0 with a non-empty SuperProductName passes. The fund-link theory shows that
            /// FundType 0 with an empty product name fails.
            /// </summary>
            public IPaySuperSummaryProjection Summary = Make<IPaySuperSummaryProjection>(new
            {
                Id = LineId, CardId = 5, PayrollCategoryId = 7, SuperannuationFundId = 3, FundType = 0, SuperProductName = "Aus Super",
            });

            /// <summary>
            /// Every value passes one employee rule: an adult date of birth, a nine-digit tax file
            /// number, an email longer than four characters, and a complete NSW address in
            /// Australia with a four-digit postcode.
            /// </summary>
            public IPaySuperEmployeeProjection Employee = Make<IPaySuperEmployeeProjection>(new
            {
                Id = LineId, CardId = 5, CardIdentifier = "EMP001", FirstName = "Ann", LastName = "Lee", DateOfBirth = (DateTime?)new DateTime(1980, 1, 1),
                TaxFileNumber = "123456789",
                Address = Make<IAddress>(new { Street = "1 George St", City = "Sydney", State = "NSW", PostalCode = "2000", Country = "Australia", Email = "ann@example.com", Phone01 = "0299990000" }),
            });

            /// <summary>
            /// A mandatory employer contribution is a super category. Switching this to Wage trips
            /// the category must-be-super rule.
            /// </summary>
            public IPayrollCategoryProjection Category = Make<IPayrollCategoryProjection>(new { Id = 7, Type = PayrollCategoryType.P_SuperannuationMandatoryEmployerContribution });

            /// <summary>
            /// An Employee card passes. A Supplier card yields the employee-must-exist code.
            /// </summary>
            public ICardValidationProjection Card = Make<ICardValidationProjection>(new { Id = 5, Type = CardType.Employee });

            /// <summary>
            /// The line posts 500 to the credit-card liability account 2, which matches the event's
            /// Amount. EmployeePaymentEventLineId LineId links the line to Summary and Employee.
            /// </summary>
            public IPaySuperannuationEventLine Line = Make<IPaySuperannuationEventLine>(new
            {
                AccountId = (int?)2, EmployeePaymentEventId = 20, EmployeePaymentEventLineId = LineId, SuperannuationFundId = 3, Amount = Amount(500m),
            });

            /// <summary>
            /// IsNew true and a DateOccurred in the past keep the cannot-be-undone and post-dated
            /// warnings from firing. The pay period covers July, and the payment date falls after
            /// it.
            /// </summary>
            public IPaySuperannuationEvent Event = Make<IPaySuperannuationEvent>(new
            {
                IsNew = true, AccountId = (int?)1, EventId = "PS000001", Memo = "July super", Amount = Amount(500m),
                DatedFrom = new DateTime(2025, 7, 1), DatedTo = new DateTime(2025, 7, 31), DateOccurred = new DateTime(2025, 8, 1),
            });

            /// <summary>
            /// Handed to Scope on every Validate call, so a test can remove or add records after
            /// construction and the next validation sees the change.
            /// </summary>
            public List<object> Records;

            public SuperPayment()
            {
                // The line is attached through the Lines collection, which tests later clear or
                // extend.
                Event.Lines.Add(Line);
                // Account 1 is an asset and serves the event's AccountId. Account 2 is a
                // credit-card liability and serves the line's AccountId.
                Records = new List<object> { Account(1, AccountType.Asset), Account(2, AccountType.Liability, SubAccountType.CreditCard), Summary, Employee, Category, Card };
            }

            /// <summary>
            /// Builds a new context from the current Records on each call and returns only the
            /// failing codes, sorted.
            /// </summary>
            public List<ValidationCodes> Validate() => Failures(new PaySuperannuationEventValidator().ValidateAggregate(Scope(Records.ToArray()), Event));
        }

        [Fact]
        public void PaySuperannuationEventValidator_passes_a_good_payment_and_fails_a_young_employee_and_a_non_super_line()
        {
            var payment = new SuperPayment();
            var results = new PaySuperannuationEventValidator().ValidateAggregate(Scope(payment.Records.ToArray()), payment.Event).ToList();
            // The baseline gives 51 results, all Success, so this count fixes how many results the
            // aggregate yields for a one-line payment.
            Assert.Equal(51, results.Count);
            Assert.All(results, a => Assert.Equal(ValidationCodes.Success, a.Code));

            // Twelve years before today keeps the employee too young on any run date, because the
            // date moves with the clock.
            Set(payment.Employee, "DateOfBirth", (DateTime?)DateTime.Today.AddYears(-12));
            Set(payment.Category, "Type", PayrollCategoryType.Wage);
            var failures = new PaySuperannuationEventValidator().ValidateAggregate(Scope(payment.Records.ToArray()), payment.Event)
                .Where(a => a.Code != ValidationCodes.Success).ToList();

            // Exactly two codes fail. The next assert checks that both come back as Warning rather
            // than a blocking severity.
            Assert.Equal(new[] { ValidationCodes.EmployeePaymentEventLinePayrollCategoryMustBeSuper, ValidationCodes.ExportSuperannuationEventsEmployeeIsTooYoung }.OrderBy(a => a),
                failures.Select(a => a.Code).OrderBy(a => a));
            Assert.All(failures, a => Assert.Equal(Severity.Warning, a.Severity));
        }

        /// <summary>
        /// Each case breaks one employee field and expects exactly one failing code, so a rule that
        /// also fired on another field's change would break the test. Setting the whole Address to
        /// null yields only the street-address code. The first name is 41 characters, one more than
        /// the limit its code names, and "a@b" is three characters, one fewer than four.
        /// </summary>
        [Theory]
        [InlineData("LastName", null, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveLastName)]
        [InlineData("FirstName", "Annabellaannabellaannabellaannabellaannab", ValidationCodes.ExportSuperannuationEventsEmployeeFirstNameMustNotBeLongerThanForty)]
        [InlineData("Address", null, ValidationCodes.ExportSuperannuationEventsEmployeeStreetAddressMustNotBeBlank)]
        [InlineData("Address.City", " ", ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveSuburb)]
        [InlineData("Address.State", "", ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveState)]
        [InlineData("Address.State", "Otago", ValidationCodes.ExportSuperannuationEventsEmployeeStateMustBeValid)]
        [InlineData("Address.PostalCode", "20000", ValidationCodes.ExportSuperannuationEventsEmployeePostCodeMustBeValid)]
        [InlineData("Address.Country", "Atlantis", ValidationCodes.ExportSuperannuationEventsEmployeeCountryMustMatch)]
        [InlineData("Address.Email", "a@b", ValidationCodes.ExportSuperannuationEventsEmployeeEmailMustNotBeShorterThanFour)]
        [InlineData("Address.Phone01", null, ValidationCodes.ExportSuperannuationEventsEmployeeMustHavePhoneNumber)]
        [InlineData("DateOfBirth", null, ValidationCodes.ExportSuperannuationEventsEmployeeMustHaveDateOfBirth)]
        [InlineData("TaxFileNumber", "12345678901", ValidationCodes.ExportSuperannuationEventsEmployeeTaxFileNumberMustBeTenDigits)]
        public void A_bad_employee_detail_fails_its_own_rule(string field, object value, ValidationCodes expected)
        {
            var payment = new SuperPayment();
            Set(payment.Employee, field, value);

            // Validate already returns sorted failures, so a one-element array compares directly.
            Assert.Equal(new[] { expected }, payment.Validate());
        }

        /// <summary>
        /// Each form passes where a nearby value fails: the lower-case state "vic", the country
        /// code "AU", a tax file number containing spaces, and an empty email, even though the
        /// three-character "a@b" fails.
        /// </summary>
        [Theory]
        [InlineData("Address.State", "vic")]
        [InlineData("Address.Country", "AU")]
        [InlineData("TaxFileNumber", "123 456 789")]
        [InlineData("Address.Email", "")]
        public void Employee_details_in_other_accepted_forms_pass(string field, string value)
        {
            var payment = new SuperPayment();
            Set(payment.Employee, field, value);

            Assert.Empty(payment.Validate());
        }

        /// <summary>
        /// A country outside Australia switches off the state and postcode checks. An empty state
        /// and a five-digit postcode, each of which fails for an Australian address, pass here.
        /// </summary>
        [Fact]
        public void Australian_address_rules_skip_an_employee_abroad()
        {
            var payment = new SuperPayment();
            Set(payment.Employee, "Address.Country", "New Zealand");
            Set(payment.Employee, "Address.State", "");
            Set(payment.Employee, "Address.PostalCode", "90160");

            Assert.Empty(payment.Validate());
        }

        /// <summary>
        /// These properties are set on the line. Fund id 0 yields the self-managed code, and
        /// IsReversal true yields the live-super status code.
        /// </summary>
        [Theory]
        [InlineData("SuperannuationFundId", 0, ValidationCodes.ExportSuperannuationEventsFundMustNotBeSelfManaged)]
        [InlineData("IsReversal", true, ValidationCodes.PaySuperEventLineEmployeePaymentEventLineMustMatchStatusOnLiveSuper)]
        public void A_bad_line_fails_with_its_code(string field, object value, ValidationCodes expected)
        {
            var payment = new SuperPayment();
            Set(payment.Line, field, value);

            Assert.Equal(new[] { expected }, payment.Validate());
        }

        /// <summary>
        /// Both cases use an empty product name. FundType 0 fails the live-super link, while
        /// FundType 1 passes, so the link is required according to fund type.
        /// </summary>
        [Theory]
        [InlineData(0, "", ValidationCodes.TfaSuperannuationFundMustBeLiveSuperFund)]
        [InlineData(1, "", null)]
        public void Only_a_fund_that_is_not_self_managed_must_be_linked_to_live_super(int fundType, string productName, ValidationCodes? expected)
        {
            var payment = new SuperPayment();
            Set(payment.Summary, "FundType", fundType);
            Set(payment.Summary, "SuperProductName", productName);

            // A null expected code means the case must produce no failures, so it maps to an empty
            // array.
            Assert.Equal(expected.HasValue ? new[] { expected.Value } : new ValidationCodes[0], payment.Validate());
        }

        [Fact]
        public void A_line_without_its_liability_of_a_card_that_is_not_an_employee_or_of_zero_fails()
        {
            var payment = new SuperPayment();
            // Removing the summary leaves only the live-super status failure. Then removing the
            // employee as well gives the same single code, so the employee-must-exist code does
            // not come from a missing employee record.
            payment.Records.Remove(payment.Summary);
            Assert.Equal(new[] { ValidationCodes.PaySuperEventLineEmployeePaymentEventLineMustMatchStatusOnLiveSuper }, payment.Validate());
            payment.Records.Remove(payment.Employee);
            Assert.Equal(new[] { ValidationCodes.PaySuperEventLineEmployeePaymentEventLineMustMatchStatusOnLiveSuper }, payment.Validate());

            // A new payment is needed because the first one has lost records. Here a Supplier card
            // yields employee-must-exist, and a zero line amount yields the zero-value code.
            payment = new SuperPayment();
            Set(payment.Card, "Type", CardType.Supplier);
            Set(payment.Line, "Amount", Amount(0m));

            // The zero-value code belongs to the separate Resources.Reference.ValidationCodes set.
            // It is cast into this ValidationCodes so both codes sort and compare in one sequence.
            Assert.Equal(new[] { ValidationCodes.ExportSuperannuationEventsEmployeeMustExist, (ValidationCodes)Resources.Reference.ValidationCodes.DecimalValueCannotBeZero }.OrderBy(a => a),
                payment.Validate());
        }

        [Fact]
        public void A_payment_needs_lines_and_each_employee_must_net_to_a_positive_amount()
        {
            var payment = new SuperPayment();
            // With no lines, the only failure is the rule requiring a to-account or a line.
            payment.Event.Lines.Clear();
            Assert.Equal(new[] { ValidationCodes.SpendMoneyMustBeToAAccountOrHaveALine }, payment.Validate());

            payment.Event.Lines.Add(payment.Line);
            payment.Event.Lines.Add(Make<IPaySuperannuationEventLine>(new { AccountId = (int?)2, EmployeePaymentEventLineId = 12, SuperannuationFundId = 3, Amount = Amount(-800m) }));
            payment.Records.Add(Make<IPaySuperEmployeeProjection>(new { Id = 12, CardId = 5 }));
            var netting = new PaySuperannuationEventValidator().Validate(Scope(payment.Records.ToArray()), payment.Event)
                .Single(a => a.Code == ValidationCodes.AnEmployeePaymentCannotBeProcessedForZeroAmount);

            // The failure is reported on the Lines property, with the two employee payment line
            // ids as parameters in line order.
            Assert.Equal("Lines", netting.PropertyName);
            Assert.Equal(new object[] { LineId, 12 }, netting.Parameters);
        }

        [Fact]
        public void Voiding_a_saved_payment_and_dating_it_ahead_warn()
        {
            // A saved event (IsNew false, Id 30) with a zero amount warns that it cannot be
            // undone. A date two days ahead warns as well, because the added user-preferences
            // record asks for post-dated warnings.
            var payment = new SuperPayment();
            Set(payment.Event, "IsNew", false);
            Set(payment.Event, "Id", 30);
            Set(payment.Event, "Amount", Amount(0m));
            Set(payment.Event, "DateOccurred", DateTime.Today.AddDays(2));
            payment.Records.Add(Make<IUserPreferencesValidationProjection>(new { WarnBeforeRecordingPostDatedTransactions = true }));

            Assert.Equal(new[] { ValidationCodes.BusinessEventCreditCardSaleCannotBeUndone, ValidationCodes.PaySuperDateInFutureError }.OrderBy(a => a), payment.Validate());
        }

        // ---- Super funds ------------------------------------------------------------------------

        private static ISAPISuperannuationFund Fund(int id, string description, int fundType = SuperannuationFundType.Fund, string bsb = "062000") =>
            Make<ISAPISuperannuationFund>(new
            {
                Id = id, Description = description, FundType = fundType, IsPaySuperFund = true, SuperProductAbn = "12345678901",
                ElectronicServiceAddress = "esa.example", BankNumber = bsb, AccountNumber = "12345678", ContactPhoneNumber = "02 9999 0000",
            });

        /// <summary>
        /// The duplicate check ignores case: "LEE FAMILY SUPER" clashes with saved fund 1's "Lee
        /// Family Super", while a new fund with a different description passes. A BSB written with
        /// a hyphen fails, while the default six digits pass.
        /// </summary>
        [Fact]
        public void SuperannuationFundValidator_fails_a_duplicate_description_and_a_bad_bsb_on_a_self_managed_fund()
        {
            // This context holds only fund 1 and is reused for both the passing case and the
            // bad-BSB case.
            var context = Scope(Fund(1, "Lee Family Super"));

            Assert.Empty(Failures(new SuperannuationFundValidator().ValidateAggregate(context, Fund(0, "Smith Family Super"))));
            Assert.Equal(new[] { ValidationCodes.JalviBex_SuperannuationFundDescriptionAlreadyExists },
                Failures(new SuperannuationFundValidator().ValidateAggregate(Scope(Fund(1, "Lee Family Super")), Fund(0, "LEE FAMILY SUPER"))));
            Assert.Equal(new[] { ValidationCodes.SuperFundBsbInvalid },
                Failures(new SuperannuationFundValidator().ValidateAggregate(context, Fund(0, "Smith Family Super", bsb: "06-2000"))));
        }

        /// <summary>
        /// Validate runs with an empty Scope, so there is no description clash, and each case
        /// breaks one field. A four-digit ABN and a ten-digit account number fail pattern rules, a
        /// blank electronic service address fails as required, and a null BSB fails the BSB rule.
        /// </summary>
        [Theory]
        [InlineData("SuperProductAbn", "1234", ValidationCodes.StringRegularExpressionMatch)]
        [InlineData("ElectronicServiceAddress", " ", ValidationCodes.StringRequired)]
        [InlineData("AccountNumber", "1234567890", ValidationCodes.StringRegularExpressionMatch)]
        [InlineData("BankNumber", null, ValidationCodes.SuperFundBsbInvalid)]
        public void A_bad_fund_detail_fails_with_its_code(string field, string value, ValidationCodes expected)
        {
            var fund = Fund(0, "Lee Family Super");
            Set(fund, field, value);

            Assert.Equal(new[] { expected }, Failures(new SuperannuationFundValidator().Validate(Scope(), fund)));
        }

        /// <summary>
        /// Both funds carry the BSB "bad" and still pass: the first because its fund type is 0, the
        /// second because IsPaySuperFund is false.
        /// </summary>
        [Fact]
        public void Bank_details_are_checked_only_for_self_managed_pay_super_funds()
        {
            var fund = Fund(0, "Aus Super", fundType: 0, bsb: "bad");
            Assert.Empty(Failures(new SuperannuationFundValidator().Validate(Scope(), fund)));

            fund = Fund(0, "Lee Family Super", bsb: "bad");
            Set(fund, "IsPaySuperFund", false);
            Assert.Empty(Failures(new SuperannuationFundValidator().Validate(Scope(), fund)));
        }

        [Fact]
        public void The_type_of_a_saved_fund_cannot_change()
        {
            // Saved fund 4 has the default fund type, while the incoming fund 4 has type 0. That
            // mismatch is the only non-Success result.
            var changed = new SuperannuationFundValidator().Validate(Scope(Fund(4, "Lee Family Super")), Fund(4, "Lee Family Super", fundType: 0))
                .Single(a => a.Code != ValidationCodes.Success);

            Assert.Equal(ValidationCodes.Investment_FundTypeCannotBeChanged, changed.Code);
            // A type change is reported as NonBlocking, not as a hard failure.
            Assert.Equal(Severity.NonBlocking, changed.Severity);
        }

        // ---- Profit splits ----------------------------------------------------------------------

        private static IProfitSplitAllocation Allocation(int line, int current, int retained, decimal percent) =>
            Make<IProfitSplitAllocation>(new { LineNumber = line, CurrentEarningsAccountRecordId = (int?)current, RetainedEarningsAccountRecordId = (int?)retained, AllocationValue = percent });

        /// <summary>
        /// Builds an IndexChart split with its allocations added through the ProfitSplitAllocations
        /// collection. A later test sets CompanyType to None to show that the allocation rules are
        /// skipped.
        /// </summary>
        private static IProfitSplit Split(params IProfitSplitAllocation[] allocations)
        {
            var split = Make<IProfitSplit>(new { CompanyType = ProfitSplitCompanyType.IndexChart });
            foreach (var allocation in allocations)
            {
                split.ProfitSplitAllocations.Add(allocation);
            }

            return split;
        }

        /// <summary>
        /// For each id, adds an equity account with identifier "3-&lt;id&gt;" and name "Partner
        /// &lt;id&gt;", plus an account projection with a zero opening balance. Records come in
        /// pairs, so for ids 11, 12, 21, 22 index 3 holds the projection for 12.
        /// </summary>
        private static List<object> EquityAccounts(params int[] ids) =>
            ids.SelectMany(id => new object[] { Account(id, AccountType.Equity, identifier: "3-" + id, name: "Partner " + id), Make<IAccountProjection>(new { Id = id, OpeningBalance = (decimal?)0m }) }).ToList();

        [Fact]
        public void ProfitSplitValidator_passes_allocations_summing_to_100_percent_and_fails_90()
        {
            var context = Scope(EquityAccounts(11, 12, 21, 22).ToArray());

            // 60 + 40 = 100 passes. In the next call, 50 + 40 = 90 fails the sum rule.
            Assert.Empty(Failures(new ProfitSplitValidator().ValidateAggregate(context, Split(Allocation(0, 11, 21, 60m), Allocation(1, 12, 22, 40m)))));
            Assert.Equal(new[] { ValidationCodes.ProfitSplitAllocationsPercentageSumTo100 },
                Failures(new ProfitSplitValidator().ValidateAggregate(context, Split(Allocation(0, 11, 21, 50m), Allocation(1, 12, 22, 40m)))));
        }

        [Fact]
        public void A_split_needs_allocations_with_accounts_used_once_unless_the_company_has_none()
        {
            var context = Scope(EquityAccounts(11, 21).ToArray());

            // An empty split fails both the not-empty rule and the sum rule, since zero
            // allocations sum to 0.
            Assert.Equal(new[] { ValidationCodes.ProfitSplitAllocationsCannotBeEmpty, ValidationCodes.ProfitSplitAllocationsPercentageSumTo100 }.OrderBy(a => a),
                Failures(new ProfitSplitValidator().ValidateAggregate(context, Split())));
            // Both allocations reuse accounts 11 and 21. They sum to 100 but fail the uniqueness
            // rule.
            Assert.Equal(new[] { ValidationCodes.ProfitSplitUniqueAccountsWithinAllocation },
                Failures(new ProfitSplitValidator().Validate(context, Split(Allocation(0, 11, 21, 50m), Allocation(1, 11, 21, 50m)))));

            // The same empty split passes once CompanyType is None.
            var none = Split();
            none.CompanyType = ProfitSplitCompanyType.None;
            Assert.Empty(Failures(new ProfitSplitValidator().ValidateAggregate(context, none)));
        }

        [Fact]
        public void A_current_earnings_account_with_an_opening_balance_fails_naming_its_line()
        {
            var records = EquityAccounts(11, 12, 21, 22);
            // Gives account 12, the current-earnings account of the allocation with LineNumber 1,
            // an opening balance of 250. That allocation fails, and its LineNumber is the only
            // parameter.
            records[3] = Make<IAccountProjection>(new { Id = 12, OpeningBalance = (decimal?)250m });

            var failure = new ProfitSplitValidator().Validate(Scope(records.ToArray()), Split(Allocation(0, 11, 21, 60m), Allocation(1, 12, 22, 40m)))
                .Single(a => a.Code != ValidationCodes.Success);

            Assert.Equal(ValidationCodes.ProfitSplitAllocationCurrentAccountWithOpeningBalance, failure.Code);
            Assert.Equal(new object[] { 1 }, failure.Parameters);

            // Replaces the projection with one that has no OpeningBalance. Then current-earnings
            // account 99, absent from the records, fails the does-not-exist rule.
            records[3] = Make<IAccountProjection>(new { Id = 12 });
            Assert.Equal(new[] { ValidationCodes.CannotSaveWithCurrentEarningsAccountRecordIdThatDoesNotExist },
                Failures(new ProfitSplitValidator().ValidateAggregate(Scope(records.ToArray()), Split(Allocation(0, 99, 21, 60m), Allocation(1, 12, 22, 40m)))));
        }

        /// <summary>
        /// An Asset current-earnings account fails the equity rule. An equity account already
        /// posted on a journal line fails as changed.
        /// </summary>
        [Theory]
        [InlineData(AccountType.Asset, 0, ValidationCodes.CannotSaveWithoutCurrentEarningsAccountIsNotEquityAccount)]
        [InlineData(AccountType.Equity, 1, ValidationCodes.ProfitSplitAllocationCurrentAccountCannotBeChanged)]
        public void An_allocations_current_earnings_account_must_be_equity_and_unused(AccountType type, int journalTransactions, ValidationCodes expected)
        {
            var records = new List<object> { Account(11, type, identifier: "3-8100", name: "Partner A Current"), Account(21, AccountType.Equity) };
            // Adds journalTransactions transactions, each with one line posting to account 11.
            // Zero adds none, so the account is unused.
            records.AddRange(Enumerable.Range(0, journalTransactions).Select(a => Make<IJournalTransaction>(new { JournalLines = (IList<IJournalLine>)new List<IJournalLine> { Make<IJournalLine>(new { AccountId = (int?)11 }) } })));

            var failure = new ProfitSplitAllocationValidator().Validate(Scope(records.ToArray()), Allocation(0, 11, 21, 100m)).Single(a => a.Code != ValidationCodes.Success);

            Assert.Equal(expected, failure.Code);
            if (journalTransactions > 0)
            {
                // The parameter joins the account's identifier and name with a space.
                Assert.Equal(new object[] { "3-8100 Partner A Current" }, failure.Parameters);
            }
        }

        // ---- Year end ---------------------------------------------------------------------------

        private static IAccountingPropertiesValidationProjection Properties(DateTime? lastRollover = null, DateTime? reversal = null) =>
            Make<IAccountingPropertiesValidationProjection>(new
            {
                ConvertDate = new DateTime(2020, 3, 1), CurrentFiscalYear = 2025, LastFiscalMonth = 6,
                LastRolloverDate = lastRollover, RolloverReversalDate = reversal,
            });

        [Fact]
        public void Year_end_validators_fail_a_month_of_13_and_a_year_never_closed_and_warn_of_open_voucher_pools()
        {
            // Month 13 is rejected as an invalid date month before any range check.
            var container = Make<IStartNewFinancialYearContainer>(new { LastMonth = 13 });
            Assert.Equal(new[] { ValidationCodes.General_InvalidDateMonth },
                Failures(new StartNewFinancialYearValidator().Validate(Scope(Properties()), container)));

            container.LastMonth = 6;
            var pools = new object[]
            {
                Properties(),
                Make<IInventoryPoolProjection>(new { Id = 1, PoolType = InventoryPoolType.SeedVoucherInstances }),
                Make<IInventoryPoolProjection>(new { Id = 2, PoolType = InventoryPoolType.EntryFeeVoucherInstances, IsClosed = true }),
            };
            // With month 6, the open seed-voucher pool gives a Warning, and the closed entry-fee
            // pool adds nothing.
            var warning = new StartNewFinancialYearValidator().Validate(Scope(pools), container).Single(a => a.Code != ValidationCodes.Success);
            Assert.Equal(ValidationCodes.OpeningBalance_SeedVoucherIssuesMustBeConfirmedOrVoid, warning.Code);
            Assert.Equal(Severity.Warning, warning.Severity);

            var rollback = Make<IRollbackFinancialYearContainer>(new { CurrentYear = new FinancialYearInfo() });
            // Properties() leaves LastRolloverDate null, and the rollback validator reports
            // LastRolloverDateMustBeEmpty for it.
            Assert.Equal(new[] { ValidationCodes.LastRolloverDateMustBeEmpty }, Failures(new RollbackFinancialYearValidator().ValidateAggregate(Scope(Properties()), rollback)));
        }

        [Theory]
        [InlineData("2025-07-01", null, null)]
        [InlineData("2025-07-01", "2025-07-02", ValidationCodes.RolloverReversalMustBeEmpty)]
        public void A_closed_year_can_be_rolled_back_once(string lastRollover, string reversal, ValidationCodes? expected)
        {
            // A null reversal string becomes a null date, so a year that was rolled over but never
            // reversed passes, while a recorded reversal fails.
            var properties = Properties(DateTime.Parse(lastRollover), reversal == null ? (DateTime?)null : DateTime.Parse(reversal));
            var rollback = Make<IRollbackFinancialYearContainer>(new { CurrentYear = new FinancialYearInfo() });

            Assert.Equal(expected.HasValue ? new[] { expected.Value } : new ValidationCodes[0], Failures(new RollbackFinancialYearValidator().Validate(Scope(properties), rollback)));
        }

        /// <summary>
        /// The conversion falls in month 3 of 2020. In fiscal year 2020, which ends in month 6,
        /// months 3 and 6 pass while 2 and 7 fail. In fiscal year 2021, which ends in month 3,
        /// month 11 passes.
        /// </summary>
        [Theory]
        [InlineData(2020, 6, 3, true)]
        [InlineData(2020, 6, 6, true)]
        [InlineData(2020, 6, 7, false)]
        [InlineData(2020, 6, 2, false)]
        [InlineData(2021, 3, 11, true)]
        public void The_last_month_must_fall_between_the_conversion_month_and_the_last_fiscal_month(int fiscalYear, int lastFiscalMonth, int lastMonth, bool passes)
        {
            var properties = Make<IAccountingPropertiesValidationProjection>(new { ConvertDate = new DateTime(2020, 3, 15), CurrentFiscalYear = fiscalYear, LastFiscalMonth = lastFiscalMonth });
            var results = new StartNewFinancialYearValidator().Validate(Scope(properties), Make<IStartNewFinancialYearContainer>(new { LastMonth = lastMonth }));

            Assert.Equal(passes ? new ValidationCodes[0] : new[] { ValidationCodes.AccountingSetupValidation_InvalidFinancialYearMonth }, Failures(results));
        }

        // ---- Company settings and messages ------------------------------------------------------

        private static ICompanySendEmailProfile Profile(string replyTo, string cc = null) =>
            Make<ICompanySendEmailProfile>(new { FromName = "Lee Bakery", ReplyToEmail = replyTo, CctoEmail = cc });

        [Fact]
        public void Company_settings_and_messages_fail_their_bad_values()
        {
            // The incoming form has Id 0 and the same FormType as saved form 1, so it is a
            // duplicate.
            var form = Make<ICompanyDefaultForm>(new { Id = 0, FormType = (CompanyDefaultFormType)2, FormName = "Service invoice" });
            Assert.Equal(new[] { ValidationCodes.CompanyDefaultFormAlreadyExists },
                Failures(new CompanyDefaultFormValidator().ValidateAggregate(Scope(Make<ICompanyDefaultForm>(new { Id = 1, FormType = (CompanyDefaultFormType)2 })), form)));

            // Online email is on, so the profile is checked, and the reply-to "accounts@lee" fails
            // the email format.
            var preferences = Make<IIntCompanyPreferences>(new { IsOnlineEmail = true, DefaultSendEmailProfile = Profile("accounts@lee") });
            Assert.Equal(new[] { ValidationCodes.EmailFormatIncorrect }, Failures(new CompanyPreferencesValidator().ValidateAggregate(Scope(), preferences)));

            var email = Make<IEmailMessage>(new { FromEmail = "accounts@lee.example", FromName = "Lee Bakery", Subject = "Invoice 42" });
            // A single 7653246-byte attachment exceeds the size limit. The passing attachment test
            // uses one byte fewer.
            email.Content.Add(Make<IEmailMessageContent>(new { Attachment = Make<IEmailAttachment>(new { Content = new byte[7653246] }) }));
            Assert.Equal(new[] { ValidationCodes.AttachmentsSizeExceeded }, Failures(new EmailMessageValidator().ValidateAggregate(Scope(), email)));

            var sms = Make<ISmsMessage>(new { FromName = "Lee Bakery" });
            // 161 characters of SMS content exceeds the maximum length.
            sms.To.Add(Make<ISmsMessageTo>(new { ToPhoneNumber = "0412345678", Content = new string('x', 161) }));
            Assert.Equal(new[] { ValidationCodes.ExceedsMaxLength }, Failures(new NotificationMessageValidator().ValidateAggregate(Scope(), sms)));

            // An empty Guid as the customer id is reported with the must-be-greater-than-zero
            // code.
            Assert.Equal(new[] { ValidationCodes.CommonMustBeGreaterThanZero },
                Failures(new SummaryReminderValidator().ValidateAggregate(Scope(), Make<INotificationDetails>(new { CustomerId = Guid.Empty }))));
        }

        [Theory]
        [InlineData(2, "Service invoice", null)]
        [InlineData(3, "Service invoice", null)]
        [InlineData(-1, "Service invoice", ValidationCodes.ValueCannotBeLessThanMinimumValue)]
        [InlineData(3, null, ValidationCodes.FieldIsMandatory)]
        public void A_default_form_needs_a_name_and_a_form_type_no_other_form_has(int formType, string name, ValidationCodes? expected)
        {
            var saved = Make<ICompanyDefaultForm>(new { Id = 1, FormType = (CompanyDefaultFormType)2 });
            // Form type 2 gets Id 1, so it is the saved form itself and does not clash. Other
            // types get Id 0: type 3 is unused, -1 is below the minimum, and a null name is
            // mandatory.
            var form = Make<ICompanyDefaultForm>(new { Id = formType == 2 ? 1 : 0, FormType = (CompanyDefaultFormType)formType, FormName = name });

            Assert.Equal(expected.HasValue ? new[] { expected.Value } : new ValidationCodes[0], Failures(new CompanyDefaultFormValidator().Validate(Scope(saved), form)));
        }

        [Fact]
        public void The_send_email_profile_is_checked_only_when_online_email_is_on()
        {
            var preferences = Make<IIntCompanyPreferences>(new { IsOnlineEmail = false, DefaultSendEmailProfile = Profile(null) });
            // With online email off, even a null reply-to yields no results at all, not merely no
            // failures, since Assert.Empty is applied to the raw results.
            Assert.Empty(new CompanyPreferencesValidator().ValidateAggregate(Scope(), preferences));

            preferences.IsOnlineEmail = true;
            Assert.Equal(new[] { ValidationCodes.FieldIsMandatory }, Failures(new CompanyPreferencesValidator().ValidateAggregate(Scope(), preferences)));
        }

        [Theory]
        [InlineData("accounts@lee.example", null, null)]
        [InlineData("", null, ValidationCodes.StringMustBeAtLeastMinLengthCharacters)]
        public void A_send_email_profile_needs_a_reply_to_address_and_may_copy_one(string replyTo, string cc, ValidationCodes? expected)
        {
            var results = new CompanySendEmailProfileValidator().ValidateAggregate(Scope(), Profile(replyTo, cc));

            // Distinct keeps the single-code comparison valid even if the same code is reported
            // more than once.
            Assert.Equal(expected.HasValue ? new[] { expected.Value } : new ValidationCodes[0], Failures(results).Distinct());
        }

        [Fact]
        public void Attachments_may_reach_the_size_limit()
        {
            var email = Make<IEmailMessage>(new { FromEmail = "accounts@lee.example", FromName = "Lee Bakery", Subject = "Invoice 42" });
            // The attachment is one byte smaller than the failing one. A content entry with no
            // attachment and a named recipient are added, and the message still passes.
            email.Content.Add(Make<IEmailMessageContent>(new { Attachment = Make<IEmailAttachment>(new { Content = new byte[7653245] }) }));
            email.Content.Add(Make<IEmailMessageContent>(new { }));
            email.To.Add(Make<IEmailMessageTo>(new { ToEmail = "ann@example.com", ToName = "Ann" }));

            Assert.Empty(Failures(new EmailMessageValidator().ValidateAggregate(Scope(), email)));
        }

        [Fact]
        public void An_sms_recipient_may_go_unnamed()
        {
            var sms = Make<ISmsMessage>(new { FromName = "Lee Bakery" });
            // The recipient has only a phone number and content, with no name, and passes.
            sms.To.Add(Make<ISmsMessageTo>(new { ToPhoneNumber = "0412345678", Content = "Your order is ready" }));

            Assert.Empty(Failures(new NotificationMessageValidator().ValidateAggregate(Scope(), sms)));
        }
    }
}
