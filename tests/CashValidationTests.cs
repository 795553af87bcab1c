/*
 * Tests the cash payment and cash receipt validators, their two line validators and the
 * banking-details validator against a small company file of projection records. Each test gathers
 * records into a scoped context with Context, which puts the test's own records ahead of those
 * from CompanyFile. It then builds an event or a line with Payment, Receipt or Line and runs
 * ValidateAggregate or Validate on it. The validators also yield results for rules that pass, so
 * some tests assert the total count, while most keep only the codes that are not Success. Those
 * codes are sorted by Failures and compared with the expected codes passed through Sorted; a few
 * tests instead compare them in the order the validator yields them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;
using Codes = VALNEVIK.Huxley.API.ValidationCodes;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>How a receipt was paid, as the host hands it in: card and bank fields on one object.</summary>
    public interface IReceiptPaymentDetails : ICardPaymentDetails, IBankPaymentDetails
    {
    }

    public class CashValidationTests
    {
        // Records of the company file every test starts from.
        private const int Bank = 1, Expenses = 2, Header = 3, Payables = 5, Receivables = 6;
        /// <summary>
        /// Card ids, one per card type. No record in this file has id 99, so tests use 99 for an
        /// unknown card, account, job, category, payment method or tax-group child.
        /// </summary>
        private const int Supplier = 10, Customer = 11, Personal = 12, Employee = 13;
        /// <summary>
        /// Tax codes of distinct kinds: Gst and Lct both collect and pay exclusive of tax, Wet is a
        /// tax kind, Input a group whose child 99 has no record, and Exempt an exempt code.
        /// </summary>
        private const int Gst = 20, Wet = 21, Input = 22, Exempt = 23, Lct = 24;
        /// <summary>
        /// HeaderJob is the only job and is a header; PaymentMethod is the only payment method and
        /// is the one Receipt uses by default.
        /// </summary>
        private const int HeaderJob = 40, PaymentMethod = 30;

        /// <summary>
        /// Built again on each call. Bank is the only asset account of bank subtype, and Header is
        /// an equity header account. The default payables and receivables settings point at
        /// Payables and Receivables, which the line rules report as card link accounts. The
        /// preferences record sets only its id of 1, so a test turns an option on by passing its
        /// own Preferences with id 1.
        /// </summary>
        private static IEnumerable<object> CompanyFile() => new object[]
        {
            Make<IAccountValidationProjection>(new { Id = Bank, AccountType = AccountType.Asset, SubType = SubAccountType.Bank }),
            Make<IAccountValidationProjection>(new { Id = Expenses }),
            Make<IAccountValidationProjection>(new { Id = Header, IsHeader = true, AccountType = AccountType.Equity }),
            Make<IAccountValidationProjection>(new { Id = Payables }),
            Make<IAccountValidationProjection>(new { Id = Receivables }),
            Make<IDefaultAccountSettingValidationProjection>(new { SettingType = DefaultAccountSettingType.Payables, AccountId = (int?)Payables }),
            Make<IDefaultAccountSettingValidationProjection>(new { SettingType = DefaultAccountSettingType.Receivables, AccountId = (int?)Receivables }),
            Make<ICardValidationProjection>(new { Id = Supplier, Type = CardType.Supplier }),
            Make<ICardValidationProjection>(new { Id = Customer, Type = CardType.Customer }),
            Make<ICardValidationProjection>(new { Id = Personal, Type = CardType.Personal }),
            Make<ICardValidationProjection>(new { Id = Employee, Type = CardType.Employee }),
            Make<ITaxCodeValidationProjection>(new { Id = Gst, CodeType = TaxCodeType.CompoundTax, CollectedBehaviour = TransactionType.Exclusive, PayedBehaviour = TransactionType.Exclusive }),
            Make<ITaxCodeValidationProjection>(new { Id = Wet, CodeType = TaxCodeType.TaxKind }),
            Make<ITaxCodeValidationProjection>(new { Id = Input, CodeType = TaxCodeType.TaxGroup, Children = new List<int> { Gst, 99 } }),
            Make<ITaxCodeValidationProjection>(new { Id = Exempt, CodeType = TaxCodeType.ExemptTax }),
            Make<ITaxCodeValidationProjection>(new { Id = Lct, CodeType = TaxCodeType.LuxuryCarTax, CollectedBehaviour = TransactionType.Exclusive, PayedBehaviour = TransactionType.Exclusive }),
            Make<IJobValidationProjection>(new { Id = HeaderJob, IsHeader = true }),
            Make<IPaymentMethodProjection>(new { Id = PaymentMethod }),
            Make<ICompanyPreferencesValidationProjection>(new { Id = 1 }),
        };

        /// <summary>The company file plus <paramref name="records"/>, which come first (so their preferences win).</summary>
        private static ScopedDictionary Context(params object[] records) => Scope(records.Concat(CompanyFile()).ToArray());

        /// <summary>
        /// The region goes in as one more record after the given ones and still ahead of the
        /// company file; a call such as Context(ComplianceRegion.NewZealand) binds to this overload
        /// rather than the params one.
        /// </summary>
        private static ScopedDictionary Context(ComplianceRegion region, params object[] records) => Context(records.Append(region).ToArray());

        private static ICompanyPreferencesValidationProjection Preferences(object values) => Make<ICompanyPreferencesValidationProjection>(values);

        /// <summary>
        /// The defaults give a postable expense line of 100 with the Gst code and no job. A null
        /// taxCodeId leaves TaxTransaction unset, which the payment validator reports as
        /// TaxCodeMissing while receipts accept it. For example,
        /// Line&lt;ISAPICashPaymentEventLineBase&gt;(Header) keeps the amount of 100 and Gst but
        /// posts to the header account.
        /// </summary>
        private static T Line<T>(int? accountId = Expenses, decimal amount = 100m, int? taxCodeId = Gst, int? jobId = null)
            where T : class, IFinanceLine, ITaxableLine
        {
            var line = Make<T>(new { AccountId = accountId, JobId = jobId, Amount = Make<IMutableAmount>(new { Value = amount }) });
            if (taxCodeId.HasValue)
            {
                line.TaxTransaction = Make<ITaxTransaction>(new { TaxCodeId = taxCodeId.Value });
            }

            return line;
        }

        /// <summary>
        /// Every event is new and drawn on the Bank account; a saved event with IsNew false sends
        /// the payment validator into a rule that throws, as the test on saved payments shows.
        /// </summary>
        private static TEvent Event<TEvent>(decimal amount) where TEvent : class, ISAPIBaseTransferEvent =>
            Make<TEvent>(new { IsNew = true, AccountId = (int?)Bank, Amount = Make<IAmount>(new { Value = amount }), DateOccurred = new DateTime(2026, 3, 2) });

        private static ISAPICashPaymentEvent Payment(params ISAPICashPaymentEventLineBase[] lines)
        {
            // With no lines given, one default line is used; that default line is built on every
            // call, even when lines are passed.
            lines = lines.DefaultIfEmpty(Line<ISAPICashPaymentEventLineBase>()).ToArray();
            // The payment amount is the sum of its lines, so two default lines give 200 and the
            // total always agrees with the lines.
            var payment = Event<ISAPICashPaymentEvent>(lines.Sum(a => a.Amount.Value));
            foreach (var line in lines)
            {
                payment.Lines.Add(line);
            }

            return payment;
        }

        private static ISAPICashReceiptEvent Receipt(int paymentMethodId = PaymentMethod, params ISAPICashReceiptEventLineBase[] lines)
        {
            // Unlike Payment, the amount stays 100 whatever the lines add up to; two lines of 100
            // still give a receipt of 100.
            var receipt = Event<ISAPICashReceiptEvent>(100m);
            // The default receipt line has no tax code, which the receipt rules accept.
            foreach (var line in lines.DefaultIfEmpty(Line<ISAPICashReceiptEventLineBase>(taxCodeId: null)))
            {
                receipt.Lines.Add(line);
            }

            // The details pass by default with no region record: the bank number is in the
            // three-three form and the name is upper case, so each test breaks only the field it
            // sets. Because IReceiptPaymentDetails joins card and bank fields, the same object can
            // be cast to IBankPaymentDetails or set by name.
            receipt.PaymentBankingDetails = Make<IReceiptPaymentDetails>(new { PaymentMethodId = paymentMethodId, BankNumber = "123-456", AccountNumber = "12345678", AccountName = "J SMITH", ChequeNumber = "100" });
            return receipt;
        }

        /// <summary>
        /// The property is looked up by name on the runtime type; for a name that type lacks,
        /// GetProperty returns null and the call throws NullReferenceException.
        /// </summary>
        private static void Set(object item, string property, object value) => item.GetType().GetProperty(property).SetValue(item, value);

        /// <summary>The codes of the results that did not pass, in order.</summary>
        private static Codes[] Failures(IEnumerable<IValidationResult> results) =>
            results.Where(a => a.Code != Codes.Success).Select(a => a.Code).OrderBy(a => a).ToArray();

        /// <summary>
        /// Both sides of most comparisons are sorted by code value, so a test states which codes
        /// fail and how often, not the order in which the rules report them.
        /// </summary>
        private static Codes[] Sorted(params Codes[] codes) => codes.OrderBy(a => a).ToArray();

        // The jobs.

        [Fact]
        public void CashPaymentEventValidator_passes_a_good_payment_and_reports_an_unknown_card_a_header_line_and_a_duplicate_cheque()
        {
            // A payment already in the company file, with id 7 and event id "100", for the later
            // payment to collide with.
            var saved = Payment();
            saved.Id = 7;
            saved.EventId = "100";
            // WarnDuplicateCheque is turned on here so that a reused event id is reported.
            var context = Context(Preferences(new { Id = 1, WarnDuplicateCheque = true }), saved);

            // A fresh payment sets no event id, so nothing collides with the saved one and all 65
            // results pass; the count changes if a rule is added to or removed from the validator.
            var results = new CashPaymentEventValidator().ValidateAggregate(context, Payment()).ToList();
            Assert.Equal(65, results.Count);
            Assert.All(results, a => Assert.Equal(Codes.Success, a.Code));

            // This payment breaks three things at once: its one line posts to the header account,
            // card 99 has no record, and event id "100" repeats the saved payment's.
            var payment = Payment(Line<ISAPICashPaymentEventLineBase>(Header));
            payment.CardId = 99;
            payment.EventId = "100";
            var failures = new CashPaymentEventValidator().ValidateAggregate(context, payment).Where(a => a.Code != Codes.Success).ToList();

            // Compared in the order the validator yields them: the line's two account codes, then
            // the card, then the duplicate, each paired with the property it names.
            Assert.Equal(
                new[] { ("AccountId", Codes.AccountCannotBeHeader), ("AccountId", Codes.FinanceTransactionMustHavePostableAccount), ("CardId", Codes.CashPaymentEvent_CardExists_Error), ("EventId", Codes.DuplicateChequeNumber) },
                failures.Select(a => (a.PropertyName, a.Code)));
            // The duplicate is reported as a warning.
            Assert.Equal(Severity.Warning, failures[3].Severity);
        }

        [Theory]
        [InlineData(ComplianceRegion.Australia, "12-3456", "12345678", Codes.StringRegularExpressionMatch)]
        [InlineData(ComplianceRegion.NewZealand, "12-3456", "1234567-001", Codes.Success)]
        [InlineData(ComplianceRegion.NewZealand, "123-456", "1234567-001", Codes.StringRegularExpressionMatch)]
        public void CashReceiptEventValidator_checks_the_bsb_of_the_payment_details_by_region(ComplianceRegion region, string bsb, string accountNumber, Codes expected)
        {
            // Only the bank number and account number change; the other details keep Receipt's
            // passing values, so at most one failure is expected.
            var receipt = Receipt();
            ((IBankPaymentDetails)receipt.PaymentBankingDetails).BankNumber = bsb;
            ((IBankPaymentDetails)receipt.PaymentBankingDetails).AccountNumber = accountNumber;

            // Context(region) adds the region record. In New Zealand the two-four bank number
            // passes and the three-three one fails, while in Australia the two-four one fails.
            var results = new CashReceiptEventValidator().ValidateAggregate(Context(region), receipt).ToList();

            // That is 28 + 13 + 12 = 53 results; the last 12 are not produced when the payment
            // method id is 0, as the payment details test checks.
            Assert.Equal(28 + 13 + 12, results.Count);
            // SingleOrDefault throws if more than one rule fails, so each row also shows that no
            // other rule fails.
            var failure = results.SingleOrDefault(a => a.Code != Codes.Success);
            // A null failure means every rule passed, and it is read as Success.
            Assert.Equal(expected, failure?.Code ?? Codes.Success);
            Assert.Equal(expected == Codes.Success ? null : "BankNumber", failure?.PropertyName);
        }

        [Theory]
        [InlineData("123-456", Codes.Success)]
        [InlineData("12-3456", Codes.BankNumberFormatIncorrect)]
        public void BankingDetailsValidator_checks_the_bsb(string bsb, Codes expected)
        {
            // Only the bank number varies; the account number and name pass.
            var details = Make<IBankingDetails>(new { BankNumber = bsb, AccountNumber = "12345678", AccountName = "J SMITH" });

            // Runs with an empty scope, without the company file.
            var results = new BankingDetailsValidator().Validate(Scope(), details).ToList();

            Assert.Equal(15, results.Count);
            // The same two-four value that the receipt validator reports in Australia as
            // StringRegularExpressionMatch comes back here as BankNumberFormatIncorrect.
            Assert.Equal(expected, results.Single(a => a.PropertyName == "BankNumber").Code);
            Assert.All(results.Where(a => a.PropertyName != "BankNumber"), a => Assert.Equal(Codes.Success, a.Code));
        }

        [Fact]
        public void CashPaymentEventLineValidator_passes_a_good_line_and_reports_an_amount_without_account()
        {
            var validator = new CashPaymentEventLineValidator();

            // The default line (expense account, 100, Gst) passes every rule.
            Assert.All(validator.Validate(Context(), Line<ISAPICashPaymentEventLineBase>()), a => Assert.Equal(Codes.Success, a.Code));
            // Line(null) drops only the account and keeps the amount of 100, which is reported as
            // an amount without an account and nothing else.
            Assert.Equal(new[] { Codes.FinanceLine_AmountButNoAccount }, Failures(validator.Validate(Context(), Line<ISAPICashPaymentEventLineBase>(null))));
        }

        [Fact]
        public void CashReceiptEventLineValidator_passes_a_good_line_and_reports_an_unknown_account()
        {
            var validator = new CashReceiptEventLineValidator();

            Assert.All(validator.Validate(Context(), Line<ISAPICashReceiptEventLineBase>()), a => Assert.Equal(Codes.Success, a.Code));
            // Account 99 has no record; on a receipt line this is reported as the request to
            // select an income account.
            Assert.Equal(new[] { Codes.ServiceSalesSelectIncomeAccount }, Failures(validator.Validate(Context(), Line<ISAPICashReceiptEventLineBase>(99))));
        }

        // The rules the jobs rest on.

        [Theory]
        [InlineData(null, null, null, null, Codes.CashPaymentEventMustHaveAccount_Error)]
        [InlineData(Header, null, null, null, Codes.AccountIsNotACashAccount, Codes.CashPaymentEvent_AccountIsPostable_Error)]
        [InlineData(Bank, Supplier, true, null)]
        [InlineData(Bank, Customer, true, null, Codes.TaxablePaymentsAppliedToNonSupplier, Codes.TaxablePaymentsMustHaveCardSet)]
        [InlineData(Bank, null, true, null, Codes.TaxablePaymentsMustHaveCardSet)]
        [InlineData(Bank, null, null, "REF 1/2")]
        [InlineData(Bank, null, null, "1234567890123456789", Codes.StringRegularExpressionMatch, Codes.StringLengthIsValid)]
        public void CashPayment_rules_on_account_card_and_text(int? accountId, int? cardId, bool? taxablePayments, string text01, params Codes[] expected)
        {
            // The rows trace as follows: no account gives the must-have-account error, and the
            // header account is neither a cash account nor postable. Taxable payments reporting
            // passes with the supplier card, fails twice with a customer card and once with no
            // card. Text01 "REF 1/2" passes, while 19 digits break both its pattern and its
            // length.
            var payment = Payment();
            payment.AccountId = accountId;
            payment.CardId = cardId;
            payment.TaxablePaymentsReporting = taxablePayments;
            payment.Text01 = text01;

            Assert.Equal(Sorted(expected), Failures(new CashPaymentEventValidator().ValidateAggregate(Context(), payment)));
        }

        [Fact]
        public void CashPayment_text_lengths_and_patterns_follow_the_region()
        {
            // Text01 has 13 characters and Text02 is lower case.
            var payment = Payment();
            payment.Text01 = "ABCDEFGHIJKLM";
            payment.Text02 = "abc";

            // New Zealand reports one length failure and one pattern failure, which the test does
            // not tie to fields; Australia accepts both texts.
            Assert.Equal(Sorted(Codes.StringLengthIsValid, Codes.StringRegularExpressionMatch),
                Failures(new CashPaymentEventValidator().ValidateAggregate(Context(ComplianceRegion.NewZealand), payment)));
            Assert.Empty(Failures(new CashPaymentEventValidator().ValidateAggregate(Context(ComplianceRegion.Australia), payment)));
        }

        [Theory]
        [InlineData(Customer, Codes.CashPaymentEventCustomerCardAccountValidationMustBeDebitAccount_Error, Codes.CustomerCardCannotBeDebited)]
        [InlineData(Personal, Codes.CashPaymentEventPersonalCardAccountValidationMustBePersonalCashAccount_Error, Codes.PersonalCardCannotBeDebited)]
        [InlineData(Employee)]
        public void CashPayment_from_the_electronic_payments_account_rejects_customer_and_personal_cards(int cardId, params Codes[] expected)
        {
            // Making Bank the electronic payment account turns the default payment into a payment
            // from that account.
            var context = Context(Make<IDefaultAccountSettingValidationProjection>(new { SettingType = DefaultAccountSettingType.ElectronicPayment, AccountId = (int?)Bank }));
            var payment = Payment();
            // A customer card and a personal card each give two errors there; an employee card
            // gives none.
            payment.CardId = cardId;

            Assert.Equal(Sorted(expected), Failures(new CashPaymentEventValidator().ValidateAggregate(context, payment)));
        }

        [Fact]
        public void CashPayment_electronic_lines_are_not_mixed_and_not_paid_from_the_electronic_payments_account()
        {
            // An electronic-payment line with no tax code.
            var electronic = Line<ISAPICashPaymentEventElectronicPaymentLine>(taxCodeId: null);
            var setting = Make<IDefaultAccountSettingValidationProjection>(new { SettingType = DefaultAccountSettingType.ElectronicPayment, AccountId = (int?)Bank });

            // With Bank set as the electronic payment account, paying an electronic line from it
            // is rejected.
            Assert.Equal(new[] { Codes.InvalidElectronicPaymentAccount }, Failures(new CashPaymentEventValidator().ValidateAggregate(Context(setting), Payment(electronic))));
            // Without that setting the same payment passes.
            Assert.Empty(Failures(new CashPaymentEventValidator().ValidateAggregate(Context(), Payment(electronic))));
            // Mixing the electronic line with an ordinary line gives the lines error even without
            // the setting.
            Assert.Equal(new[] { Codes.ElectronicCashPaymentEventLinesError },
                Failures(new CashPaymentEventValidator().ValidateAggregate(Context(), Payment(electronic, Line<ISAPICashPaymentEventLineBase>()))));
        }

        [Theory]
        [InlineData(Supplier, false)]
        [InlineData(Supplier, true, Codes.SupplierIsLinkedToPurchasesNoUpdate)]
        [InlineData(Customer, true, (Codes)Resources.Reference.ValidationCodes.CustomerHasSales)]
        public void CashPayment_warns_when_the_card_has_purchases_or_sales(int cardId, bool withHistory, params Codes[] expected)
        {
            // A purchase on the supplier card and a sale on the customer card, added only when
            // withHistory is true.
            var history = new object[] { Make<IPurchaseEvent>(new { Id = 60, CardId = (int?)Supplier }), Make<ISaleEvent>(new { Id = 61, CardId = (int?)Customer }) };
            var payment = Payment();
            payment.CardId = cardId;

            // new object[0] passes an empty record list, so the context is the bare company file.
            var failures = new CashPaymentEventValidator().ValidateAggregate(Context(withHistory ? history : new object[0]), payment)
                .Where(a => a.Code != Codes.Success).ToList();

            // Compared in yield order. CustomerHasSales comes from another codes enum and is cast
            // to Codes by its numeric value.
            Assert.Equal(expected, failures.Select(a => a.Code));
            // Any failure in these rows is a warning.
            Assert.All(failures, a => Assert.Equal(Severity.Warning, a.Severity));
        }

        [Theory]
        [InlineData("551004123", "093 003", "316385")]
        [InlineData("PRN1", "093-003", "316385", Codes.AtoEftCodeBlank)]
        [InlineData("PRN1", "123-456", "316385")]
        public void CashPayment_to_the_ATO_trust_account_needs_a_valid_EFT_code(string eftCode, string bsb, string accountNumber, params Codes[] expected)
        {
            // Bank is made the ATO default account, and the supplier card gets bank details. Among
            // the rows, only bank number "093-003" with EFT code "PRN1" is reported; the same code
            // with "123-456" passes, and so does the numeric code with "093 003", written with a
            // space rather than a hyphen.
            var records = new object[]
            {
                Make<IDefaultAccountSettingValidationProjection>(new { SettingType = DefaultAccountSettingType.ATO, AccountId = (int?)Bank }),
                Make<ISupplierBankingProjection>(new { CardId = Supplier, BankNumber = bsb, AccountNumber = accountNumber }),
            };
            var payment = Payment();
            payment.CardId = Supplier;
            payment.Text01 = eftCode;

            Assert.Equal(expected, Failures(new CashPaymentEventValidator().ValidateAggregate(Context(records), payment)));
            // With a New Zealand region record, none of the rows fails.
            Assert.Empty(Failures(new CashPaymentEventValidator().ValidateAggregate(Context(ComplianceRegion.NewZealand, records), payment)));
        }

        [Theory]
        [InlineData(51, null)]
        [InlineData(52, null, Codes.TransferMoneyConnectedTransferNotFound)]
        [InlineData(51, 56, Codes.BusinessEventTypeWithPaymentsMustHaveAssociatedBusinessEvent, Codes.BusinessEvent_OriginalReversalBusinessEventHasConnectedEventsError)]
        [InlineData(54, null, Codes.BusinessEvent_OriginalConnectedBusinessEventHasReversalsError)]
        [InlineData(null, 53)]
        public void CashPayment_connected_and_reversed_events(int? connectedId, int? reversalId, params Codes[] expected)
        {
            // Event 51 is plain, 52 is a sale, 54 is reversed by 55, and 56 has no record but 57
            // is connected to it. Connecting to 51 passes, while connecting to the sale 52 is
            // reported as a transfer not found. Reversing 56 while connected to 51 gives two
            // errors, one saying the reversed event has connected events. Connecting to 54, which
            // has a reversal, fails. Reversing 53, which has no record, with no connection passes.
            var context = Context(
                Make<IBusinessEventBase>(new { Id = 51 }),
                Make<IBusinessEventBase>(new { Id = 52, BusinessEventType = BusinessEventOfType.Sale }),
                Make<IBusinessEventBase>(new { Id = 54 }),
                Make<IBusinessEventBase>(new { Id = 55, ReversalBusinessEventId = (int?)54 }),
                Make<IBusinessEventBase>(new { Id = 57, ConnectedBusinessEventId = (int?)56 }));
            var payment = Payment();
            payment.ConnectedBusinessEventId = connectedId;
            payment.ReversalBusinessEventId = reversalId;

            Assert.Equal(Sorted(expected), Failures(new CashPaymentEventValidator().ValidateAggregate(context, payment)));
        }

        [Theory]
        [InlineData("2025-06-30", Codes.RuleCodeDateOccurredBeforeFYPreviousNoAccessEntitlementWarning, (Codes)Resources.Reference.ValidationCodes.EventDateBeforeConversionMonth, (Codes)Resources.Reference.ValidationCodes.EventDateInALockedPeriod)]
        [InlineData("2025-08-01", (Codes)Resources.Reference.ValidationCodes.EventDateInALockedPeriod)]
        [InlineData("2025-10-01")]
        [InlineData("1700-01-01", (Codes)Resources.Reference.ValidationCodes.DatetimeInvalid, Codes.RuleCodeDateOccurredBeforeFYPreviousNoAccessEntitlementWarning, (Codes)Resources.Reference.ValidationCodes.EventDateBeforeConversionMonth, (Codes)Resources.Reference.ValidationCodes.EventDateInALockedPeriod)]
        public void CashPayment_dates_before_conversion_the_financial_year_or_the_lock_date(string date, params Codes[] expected)
        {
            // Conversion and the financial year start on the same day, and periods are locked up
            // to a day three months later. A day before the start breaks all three date rules, and
            // a day between the start and the lock date is only in the locked period. A day after
            // the lock date passes, and a date centuries back is also reported as invalid.
            var context = Context(
                Make<IAccountingPropertiesValidationProjection>(new { ConvertDate = new DateTime(2025, 7, 1), StartOfFinancialYear = new DateTime(2025, 7, 1) }),
                Preferences(new { Id = 1, LockPeriods = true, LockDate = (DateTime?)new DateTime(2025, 9, 30) }));
            var payment = Payment();
            payment.DateOccurred = DateTime.Parse(date);

            Assert.Equal(Sorted(expected), Failures(new CashPaymentEventValidator().ValidateAggregate(context, payment)));
        }

        [Fact]
        public void CashPayment_preferences_ask_for_a_category_and_a_job_but_not_on_electronic_payments()
        {
            // The preferences ask for a category on every line and warn when no job is assigned.
            var context = Context(Preferences(new { Id = 1, TrackCategories = true, RequireCategory = PreferencesUseCategoryTrackingAction.RequireCategoryForIndividualLine, WarnTransactionNoJobAssigned = true }));

            // The default payment has neither a category nor a job.
            Assert.Equal(Sorted(Codes.CategoryIdRequired, Codes.TransactionNoJobAssigned), Failures(new CashPaymentEventValidator().ValidateAggregate(context, Payment())));
            // An electronic-payment line is not asked for a category but still gets the job
            // warning.
            Assert.Equal(new[] { Codes.TransactionNoJobAssigned },
                Failures(new CashPaymentEventValidator().ValidateAggregate(context, Payment(Line<ISAPICashPaymentEventElectronicPaymentLine>()))));

            // A header job and category 99, which has no record, give two other failures; the job
            // warning no longer appears once a job is set.
            var payment = Payment(Line<ISAPICashPaymentEventLineBase>(jobId: HeaderJob));
            payment.CategoryId = 99;
            Assert.Equal(Sorted(Codes.EntityIdMustExist, Codes.JobCannotBeHeader), Failures(new CashPaymentEventValidator().ValidateAggregate(context, payment)));
        }

        [Fact]
        public void CashPayment_in_a_foreign_currency_takes_flat_rate_tax_codes_only()
        {
            // The payment is put in a foreign currency, and multi-currency is turned on through
            // the preferences.
            var payment = Payment();
            payment.ForeignCurrencyId = 2;
            var multiCurrency = Preferences(new { Id = 1, UseMultiCurrency = true });

            // A Gst tax-code record calculated as "Simple" passes, while the same code calculated
            // as "ProportionalThreshold" is rejected for a foreign-currency payment.
            Assert.Empty(Failures(new CashPaymentEventValidator().ValidateAggregate(Context(multiCurrency, Make<ITaxCodeProjection>(new { Id = Gst, CalculationMethod = "Simple" })), payment)));
            Assert.Equal(new[] { Codes.ForexTransactionNonZeroTaxCodeError },
                Failures(new CashPaymentEventValidator().ValidateAggregate(Context(multiCurrency, Make<ITaxCodeProjection>(new { Id = Gst, CalculationMethod = "ProportionalThreshold" })), payment)));
        }

        [Fact]
        public void CashPayment_validation_of_a_saved_payment_throws_in_the_bank_reconciliation_rule()
        {
            // A saved payment: it has an id and is not new.
            var payment = Payment();
            payment.Id = 7;
            payment.IsNew = false;

            // ToList enumerates the results inside the lambda, so an exception raised while they
            // are produced is caught by Assert.Throws.
            Assert.Throws<NotImplementedException>(() => new CashPaymentEventValidator().ValidateAggregate(Context(), payment).ToList());
        }

        [Fact]
        public void CashPayment_binds_the_tax_transaction_of_each_line()
        {
            // One line without a tax transaction and one whose tax code has no record.
            var untaxed = Line<ISAPICashPaymentEventLineBase>(taxCodeId: null);
            var unknownCode = Line<ISAPICashPaymentEventLineBase>(taxCodeId: 99);

            var results = new CashPaymentEventValidator().ValidateAggregate(Context(), Payment(untaxed, unknownCode)).ToList();

            // 45 results for the payment plus 13 + 7 = 20 for each line gives 85 here, and 45 + 20
            // = 65 for the single default line of the first test.
            Assert.Equal(45 + 2 * (13 + 7), results.Count);
            // The missing tax transaction and the unknown code each give one failure.
            Assert.Equal(Sorted(Codes.TaxCodeMissing, Codes.TaxCodeTaxCodeMustExist), Failures(results));
        }

        [Theory]
        [InlineData(true, Payables, 100, null, null, Codes.FinanceLine_PayableCardLinkAccountUsed)]
        [InlineData(false, Receivables, 100, null, Gst, Codes.FinanceLine_ReceivableCardLinkAccountUsed)]
        [InlineData(true, Expenses, 10.005, null, null, Codes.FieldAmountExceedsMoneyFormat)]
        [InlineData(false, Expenses, 100, 99, Gst, Codes.JobDoesNotExist)]
        [InlineData(true, Expenses, 100, HeaderJob, null, Codes.JobCannotBeHeader)]
        [InlineData(false, Expenses, 100, null, Wet, Codes.TaxCodeCannotBeMixed)]
        [InlineData(false, Expenses, 100, null, Input, Codes.TaxCodeMissing)]
        [InlineData(true, Expenses, 100, null, Exempt, Codes.ARTaxCodeDoesNotCalculateTax)]
        [InlineData(true, Expenses, 100, null, Wet)]
        public void Line_rules_on_account_amount_job_and_tax_code(bool receipt, int accountId, double amount, int? jobId, int? taxCodeId, params Codes[] expected)
        {
            // The receipt flag chooses both the validator and the line type. The amount arrives as
            // a double, because attribute arguments cannot be decimal, and is cast back; 10.005
            // has three decimals and breaks the money format. Wet is rejected as mixed on a
            // payment line but passes on a receipt line. Input, a group whose child 99 has no
            // record, gives TaxCodeMissing on a payment line.
            var results = receipt
                ? new CashReceiptEventLineValidator().Validate(Context(), Line<ISAPICashReceiptEventLineBase>(accountId, (decimal)amount, taxCodeId, jobId))
                : new CashPaymentEventLineValidator().Validate(Context(), Line<ISAPICashPaymentEventLineBase>(accountId, (decimal)amount, taxCodeId, jobId));

            Assert.Equal(Sorted(expected), Failures(results));
        }

        [Theory]
        [InlineData(PaymentMethod, "AccountName", "j smith", Codes.ValueDoesNotMatchRegularExpression, Codes.StringMustBeUpperCase)]
        [InlineData(PaymentMethod, "AccountName", "ABCDEFGHIJKLMNOPQRSTUVWXYZ 1234567", Codes.StringLengthIsValid)]
        [InlineData(99, "Notes", "", Codes.PaymentMethodIdIsValid)]
        [InlineData(0, "BankNumber", "12-3456")]
        public void CashReceipt_payment_details_rules(int paymentMethodId, string property, string value, params Codes[] expected)
        {
            // The receipt uses the given payment method, and then one named detail is overwritten.
            var receipt = Receipt(paymentMethodId);
            Set(receipt.PaymentBankingDetails, property, value);

            var results = new CashReceiptEventValidator().ValidateAggregate(Context(), receipt).ToList();

            // A lower-case name breaks both its pattern and the upper-case rule, and the
            // 34-character upper-case name breaks only the length. Payment method 99 has no record
            // and is reported even with empty notes.
            Assert.Equal(Sorted(expected), Failures(results));
            // With method 0, even the two-four bank number passes, and the 12 detail results are
            // not produced at all.
            Assert.Equal(paymentMethodId == 0 ? 28 + 13 : 28 + 13 + 12, results.Count);
        }

        [Fact]
        public void CashReceipt_takes_one_luxury_car_tax_line()
        {
            // One luxury car tax line beside a Gst line passes.
            var oneLct = Receipt(PaymentMethod, Line<ISAPICashReceiptEventLineBase>(taxCodeId: Lct), Line<ISAPICashReceiptEventLineBase>());
            Assert.Empty(Failures(new CashReceiptEventValidator().ValidateAggregate(Context(), oneLct)));

            var twoLct = Receipt(PaymentMethod, Line<ISAPICashReceiptEventLineBase>(taxCodeId: Lct), Line<ISAPICashReceiptEventLineBase>(taxCodeId: Lct));
            // Two such lines give exactly one result that is not Success, which Assert.Single
            // checks and returns.
            var failure = Assert.Single(new CashReceiptEventValidator().ValidateAggregate(Context(), twoLct), a => a.Code != Codes.Success);

            // It is reported with Message severity and names the Lines property.
            Assert.Equal((Codes.InvalidNumberOfLineTaxCodeTypeLCT, Severity.Message, "Lines"), (failure.Code, failure.Severity, failure.PropertyName));
        }

        [Fact]
        public void CashReceipt_of_bank_deposit_lines_only_needs_no_category()
        {
            // Categories are required on each line.
            var context = Context(Preferences(new { Id = 1, TrackCategories = true, RequireCategory = PreferencesUseCategoryTrackingAction.RequireCategoryForIndividualLine }));

            // The one ordinary line of the default receipt lacks a category.
            Assert.Equal(new[] { Codes.CategoryIdRequired }, Failures(new CashReceiptEventValidator().ValidateAggregate(context, Receipt())));
            // A receipt whose only line is a bank deposit line gives no failure.
            Assert.Empty(Failures(new CashReceiptEventValidator().ValidateAggregate(context, Receipt(PaymentMethod, Line<IDepositLine>(taxCodeId: null)))));
        }
    }

    /// <summary>A receive-money line that is a bank deposit.</summary>
    public interface IDepositLine : ISAPICashReceiptEventLineBase, ICashReceiptEventBankDepositLine
    {
    }
}
