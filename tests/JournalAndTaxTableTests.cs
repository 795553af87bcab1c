/*
 * Tests the journal validators, the tax transaction validators, the delete validator, the tax
 * table parsers and the tax table data check, each against an in-memory company built by Company.
 * Builders such as Line, Tax and Journal make one valid default, and each test changes just the
 * property it needs. Assertions compare the codes of every non-success result, so a test also
 * fails when an extra rule fires. The static constructor points a process-wide setting at the
 * certificate file before any test runs. The signed-parser and stored-table tests depend on that
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.Core.Security;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Validators;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// Every test builds a fresh validator or parser and a fresh Company scope. The only state
    /// tests share is the static certificate and the setting the static constructor writes.
    /// </summary>
    public class JournalAndTaxTableTests
    {
        /// <summary>A tax code as the company file holds it: both projections of one record.</summary>
        public interface ITaxCodeRecord : ITaxCodeValidationProjection, ITaxCodeProjection
        {
        }

        /// <summary>
        /// A self-signed certificate made once per process. Its private key signs the test data in
        /// SignedData, and its public part is what the static constructor exports.
        /// </summary>
        private static readonly X509Certificate2 Trusted = Certificate("Tax tables");

        /// <summary>
        /// The field initializer above runs before this body, so Trusted is already set when it is
        /// exported here.
        /// </summary>
        static JournalAndTaxTableTests()
        {
            // The host's part: point the setting at the certificate whose signature is trusted.
            var path = Path.Combine(Path.GetTempPath(), $"tax-tables-{Guid.NewGuid():N}.cer");
            // Exporting as Cert writes only the public certificate, not the private key. The Guid
            // in the file name keeps parallel test processes from overwriting each other's file.
            File.WriteAllBytes(path, Trusted.Export(X509ContentType.Cert));
            // The setting is static, so every signed-table parser in the process checks signatures
            // against this file. That includes the parsers in
            // SignedXmlTaxTableParser_parses_data_signed_with_the_trusted_certificate and the
            // stored-table test.
            LocalisationHelper.TaxTableDataVerificationCertPath = path;
            // The file is removed only when the process exits, because any test may still read it
            // until then.
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(path);
        }

        // Journals: accounts 1 and 2 (3 is a header), job 5, tax codes 10 (flat),
        // 11 (threshold), 12 (registration reportable), 13 (selling only), 14 (no behaviours),
        // composites 15 (of 10 and 12), 16 (with a missing child) and 17 (of 10 and 14).
        private static ScopedDictionary Company(object preferences = null, params object[] records)
        {
            // Both collected and paid behaviour take the one behaviour argument. Code 14 therefore
            // has neither, and composite 17 inherits that gap through its child 14.
            ITaxCodeRecord TaxCode(int id, TaxCodeType type, string method = "Flat", TransactionType behaviour = TransactionType.Exclusive, params int[] children) =>
                Make<ITaxCodeRecord>(new { Id = id, CodeType = type, CalculationMethod = method, CollectedBehaviour = behaviour, PayedBehaviour = behaviour, Children = (IList<int>)children.ToList() });

            // Records passed by a test come first and the fixed company records are appended, so a
            // test adds role entitlements or tables without repeating the base set. A preferences
            // object replaces the default entirely. For example, new { UseMultiCurrency = true }
            // leaves ChangeableTransactions unset.
            return Scope(records.Concat(new object[]
            {
                Make<ICompanyPreferencesValidationProjection>(preferences ?? new { ChangeableTransactions = true }),
                Make<IAccountingPropertiesValidationProjection>(new { ConvertDate = new DateTime(2023, 7, 1), StartOfFinancialYear = new DateTime(2024, 7, 1) }),
                Make<IAccountValidationProjection>(new { Id = 1 }),
                Make<IAccountValidationProjection>(new { Id = 2 }),
                Make<IAccountValidationProjection>(new { Id = 3, IsHeader = true }),
                Make<IJobValidationProjection>(new { Id = 5 }),
                TaxCode(10, TaxCodeType.TaxKind),
                TaxCode(11, TaxCodeType.LuxuryCarTax, "ConsolidatedThreshold"),
                TaxCode(12, TaxCodeType.RegistrationReportable),
                TaxCode(13, TaxCodeType.SellingOnly),
                TaxCode(14, TaxCodeType.TaxKind, behaviour: TransactionType.None),
                TaxCode(15, TaxCodeType.Composite, "Flat", TransactionType.Exclusive, 10, 12),
                TaxCode(16, TaxCodeType.Composite, "Flat", TransactionType.Exclusive, 10, 99),
                TaxCode(17, TaxCodeType.Composite, "Flat", TransactionType.Exclusive, 10, 14),
            }).ToArray());
        }

        /// <summary>
        /// Amounts are built fresh per call, so a test can replace one line's amount (see the
        /// foreign journal test) without touching the others.
        /// </summary>
        private static IMutableAmount Amount(decimal value) => Make<IMutableAmount>(new { Value = value });

        /// <summary>
        /// The foreign tax amount is set equal to the local one, so local and foreign totals
        /// balance the same way unless a test changes a line afterwards.
        /// </summary>
        private static ITaxTransaction Tax(int taxCodeId, decimal amount, bool collected = true, params ITaxTransactionComponent[] components) =>
            Make<ITaxTransaction>(new { TaxCodeId = taxCodeId, IsCollected = collected, EffectiveTaxAmount = Amount(amount), EffectiveTaxAmountForeign = (decimal?)amount, Component = (IList<ITaxTransactionComponent>)components.ToList() });

        private static IPostableComponent Component(int taxCodeId, int? accountId) =>
            Make<IPostableComponent>(new { TaxCodeId = taxCodeId, AccountId = accountId });

        /// <summary>
        /// AmountForeign also starts equal to the local amount. The foreign journal test relies on
        /// lowering only the local Amount of one line.
        /// </summary>
        private static IGeneralAccountingEventLine Line(int? accountId, decimal amount, bool isCredit, ITaxTransaction tax = null, int? jobId = null) =>
            Make<IGeneralAccountingEventLine>(new { AccountId = accountId, Amount = Amount(amount), AmountForeign = (decimal?)amount, IsCredit = isCredit, TaxTransaction = tax, JobId = jobId });

        /// <summary>
        /// Id 7 is the value the saved-journal and delete tests match through BusinessEventId and
        /// OriginalEventId. The default date falls after the financial year start set in Company,
        /// so no date rule fires.
        /// </summary>
        private static ISAPIGeneralAccountingEvent Journal(params IGeneralAccountingEventLine[] lines) =>
            Make<ISAPIGeneralAccountingEvent>(new { Id = 7, IsNew = true, IsFinanciallyEditable = true, DateOccurred = new DateTime(2025, 3, 1), Lines = (IList<IGeneralAccountingEventLine>)lines.ToList() });

        private static ILoginRoleEntitlementProjection Role(int roleId, SystemEntitlementId entitlement, bool add) =>
            Make<ILoginRoleEntitlementProjection>(new { RoleId = roleId, EntitlementId = (int)entitlement, DeltaToggle = add });

        /// <summary>
        /// Anything not Success counts, so warnings and conflicts are failures for these assertions
        /// too.
        /// </summary>
        private static List<IValidationResult> Failures(IEnumerable<IValidationResult> results) =>
            results.Where(a => a.Code != ValidationCodes.Success).ToList();

        /// <summary>
        /// Both sides are sorted, so order does not matter but multiplicity does. A code expected
        /// twice must appear exactly twice.
        /// </summary>
        private static void AssertCodes(IEnumerable<IValidationResult> results, params ValidationCodes[] expected) =>
            Assert.Equal(expected.OrderBy(a => a), Failures(results).Select(a => a.Code).OrderBy(a => a));

        [Fact]
        public void ValidateAggregate_passes_a_balanced_journal_and_fails_an_unbalanced_one()
        {
            // The debit of 100 plus its collected tax of 10 gives 110, which matches the credit of
            // 110. The tax is posted through a component on code 10 to account 2.
            var balanced = Journal(Line(1, 100m, false, Tax(10, 10m, true, Component(10, 2))), Line(2, 110m, true));
            var results = new GeneralAccountingEventValidator().ValidateAggregate(Company(), balanced).ToList();

            // Pins the total rule count at 57. The 12 and 7 match the counts the line validator
            // and tax transaction validator tests assert, so adding or dropping a rule in either
            // breaks this line.
            Assert.Equal(19 + 2 * 12 + 2 * 7, results.Count);
            Assert.Empty(Failures(results));

            // No tax is involved, so 100 debit against 90 credit is the only fault, and it is
            // reported once against Lines.
            var unbalanced = Failures(new GeneralAccountingEventValidator().ValidateAggregate(Company(), Journal(Line(1, 100m, false), Line(2, 90m, true))));
            Assert.Equal(ValidationCodes.JournalLinesMustBalanceCredit, Assert.Single(unbalanced).Code);
            Assert.Equal("Lines", unbalanced[0].PropertyName);
        }

        [Theory]
        [InlineData("zero lines one way", ValidationCodes.TransactionLinesCreditDebitRequired)]
        [InlineData("a line with no amount and a zero line one way", ValidationCodes.TransactionLinesCreditDebitRequired)]
        [InlineData("two threshold taxes", ValidationCodes.TransactionLinesHaveMultipleThresholdTax)]
        [InlineData("selling-only code on paid tax", ValidationCodes.InvalidTaxCodeForTransaction)]
        [InlineData("tax within balance", new ValidationCodes[0])]
        public void ValidateAggregate_fails_bad_lines_with_their_codes(string journal, params ValidationCodes[] expected)
        {
            // Each named case yields exactly the listed codes. The two threshold lines total 110 +
            // 110 = 220, so they balance and only the threshold rule fires. The selling-only case
            // uses code 13 as paid tax (collected false), with 100 + 10 against 110. The last case
            // carries tax 10 on both sides, 110 against 110, and expects nothing.
            var lines = journal switch
            {
                "zero lines one way" => new[] { Line(1, 0m, true), Line(2, 0m, true) },
                "a line with no amount and a zero line one way" => new[] { Make<IGeneralAccountingEventLine>(new { AccountId = (int?)1, Amount = (IMutableAmount)null, IsCredit = true }), Line(2, 0m, true) },
                "two threshold taxes" => new[] { Line(1, 100m, false, Tax(11, 10m)), Line(1, 100m, false, Tax(11, 10m)), Line(2, 220m, true) },
                "selling-only code on paid tax" => new[] { Line(1, 100m, false, Tax(13, 10m, false)), Line(2, 110m, true) },
                _ => new[] { Line(1, 100m, false, Tax(10, 10m)), Line(2, 100m, true, Tax(10, 10m)) },
            };

            AssertCodes(new GeneralAccountingEventValidator().ValidateAggregate(Company(), Journal(lines)), expected);
        }

        [Theory]
        [InlineData(1, SystemEntitlementId.AccessEarlierYears, false, ValidationCodes.RuleCodeDateOccurredBeforeFYPreviousNoAccessEntitlementWarning, Severity.Warning)]
        [InlineData(2, SystemEntitlementId.AccessEarlierYears, true, ValidationCodes.RuleCodeDateOccurredBeforeFYPreviousAccessEntitlementConflict, Severity.Conflict)]
        public void ValidateAggregate_flags_a_date_before_the_financial_year_by_the_login_role(int roleId, SystemEntitlementId entitlement, bool add, ValidationCodes code, Severity severity)
        {
            var journal = Journal(Line(1, 100m, false), Line(2, 100m, true));
            // One day before StartOfFinancialYear from Company. The two cases differ only in the
            // role entitlement record added, and each expects a single result on DateOccurred with
            // its own severity.
            journal.DateOccurred = new DateTime(2024, 6, 30);

            var failure = Assert.Single(Failures(new GeneralAccountingEventValidator().ValidateAggregate(Company(null, Role(roleId, entitlement, add)), journal)));

            Assert.Equal((code, severity, "DateOccurred"), (failure.Code, failure.Severity, failure.PropertyName));
        }

        [Theory]
        [InlineData(false, ValidationCodes.InvalidCurrencySettingWarning)]
        [InlineData(true)]
        public void ValidateAggregate_needs_multi_currency_for_a_journal_in_a_foreign_currency(bool useMultiCurrency, params ValidationCodes[] expected)
        {
            var journal = Journal(Line(1, 100m, false), Line(2, 100m, true));
            // Set after building, so the line amounts stay as Line made them. Only the currency
            // setting decides between a warning and no result.
            journal.ForeignCurrencyId = 3;

            AssertCodes(new GeneralAccountingEventValidator().ValidateAggregate(Company(useMultiCurrency ? new { UseMultiCurrency = true } : null), journal), expected);
        }

        [Theory]
        [InlineData(12)]
        [InlineData(11, ValidationCodes.ForexTransactionNonZeroTaxCodeError, ValidationCodes.TaxCodeMustBeRegistrationReportable)]
        public void ValidateAggregate_balances_a_foreign_journal_in_its_currency_and_checks_its_tax_codes(int taxCodeId, params ValidationCodes[] expected)
        {
            // Foreign amounts are 100 + 10 = 110 debit against 110 credit. The local credit is
            // then lowered to 70, so the local totals (110 against 70) no longer match. Code 12
            // expecting no failures shows the balance is checked in the foreign amounts. Code 11
            // instead triggers the two tax code rules.
            var journal = Journal(Line(1, 100m, false, Tax(taxCodeId, 10m)), Line(2, 110m, true));
            journal.Lines[1].Amount = Amount(70m);
            journal.ForeignCurrencyId = 3;
            journal.IsForeignGeneralJournal = true;

            AssertCodes(new GeneralAccountingEventValidator().ValidateAggregate(Company(new { UseMultiCurrency = true }), journal), expected);
        }

        [Theory]
        [InlineData(true, true, ValidationCodes.BankReconciliationChangedError)]
        [InlineData(false, false, ValidationCodes.PostEventFailsBecauseOfLockedYear)]
        [InlineData(false, true)]
        public void ValidateAggregate_guards_a_saved_journal(bool reconciled, bool editable, params ValidationCodes[] expected)
        {
            var journal = Journal(Line(1, 100m, false), Line(2, 100m, true));
            // A saved journal brings the reconciliation and locked-year rules into play. The three
            // cases cover reconciled lines, a journal that is not financially editable, and
            // neither.
            journal.IsNew = false;
            journal.IsFinanciallyEditable = editable;
            var line = Make<IJournalLine>(new { ReconciledDate = reconciled ? new DateTime(2025, 3, 31) : (DateTime?)null });
            var context = Company();
            // BusinessEventId 7 ties this transaction to the journal's Id, and the reconciliation
            // date on its one line is what the reconciled case checks.
            context.SetScopedValue(ScopedValues.JournalTransactions, (IEnumerable<IJournalTransaction>)new[]
            {
                Make<IJournalTransaction>(new { BusinessEventId = 7, JournalLines = (IList<IJournalLine>)new List<IJournalLine> { line } }),
            });

            AssertCodes(new GeneralAccountingEventValidator().ValidateAggregate(context, journal), expected);
        }

        [Theory]
        [InlineData(99, false, ValidationCodes.JobCannotBeBlank)]
        [InlineData(5, true)]
        public void GeneralAccountingEventLineValidator_checks_the_line_job(int? jobId, bool warnWithoutJob, params ValidationCodes[] expected)
        {
            // Job 99 is not in the company (only job 5 is), so it fails even with the no-job
            // warning off. Job 5 with the warning on passes. Either way the line validator returns
            // 12 results.
            var results = new GeneralAccountingEventLineValidator().Validate(Company(new { WarnTransactionNoJobAssigned = warnWithoutJob }), Line(1, 100m, false, jobId: jobId)).ToList();

            Assert.Equal(12, results.Count);
            AssertCodes(results, expected);
        }

        private static ScopedDictionary SavedJournalCompany(object preferences, params IBusinessEventLineProjection[] lines)
        {
            var context = Company(preferences);
            // ToDictionary keys the cache by line Id and throws on a duplicate Id. The lines
            // passed in must therefore have distinct ids.
            context.SetScopedValue(ScopedValues.ClearLinesProjectionCache, (IDictionary<int, IBusinessEventLineProjection>)lines.ToDictionary(a => a.Id));
            return context;
        }

        private static ISAPIGeneralAccountingEvent SavedJournal()
        {
            var journal = Journal(Line(1, 100m, false), Line(2, 100m, true));
            journal.IsNew = false;
            return journal;
        }

        [Fact]
        public void Delete_validation_refuses_a_journal_in_a_locked_period()
        {
            var validator = new GeneralAccountingEventDeleteValidator();

            // LockPeriods is on and the lock date falls after the journal's date, so deletion
            // gives one Error. ChangeableTransactions is repeated because a preferences object
            // replaces Company's default.
            var failure = Assert.Single(Failures(validator.ValidateAggregate(SavedJournalCompany(new { ChangeableTransactions = true, LockPeriods = true, LockDate = (DateTime?)new DateTime(2025, 4, 1) }), SavedJournal())));
            Assert.Equal((ValidationCodes.LockDateDeletionNotPermitted, Severity.Error), (failure.Code, failure.Severity));

            // With default preferences and no cached lines, the delete validator reports four
            // Success results and nothing else.
            Assert.Equal(4, validator.ValidateAggregate(SavedJournalCompany(null), SavedJournal()).Count(a => a.Code == ValidationCodes.Success));
        }

        [Theory]
        [InlineData("transactions not changeable", ValidationCodes.PeriodIsClosedAndPreferenceForChangeTransactionsIsNotSet, Severity.Error)]
        [InlineData("referenced by a journal line", ValidationCodes.CannotDeleteBusinessEventReferencedByGeneralAccounting, Severity.Error)]
        public void Delete_validation_fails_with_its_code(string reason, ValidationCodes code, Severity severity)
        {
            var journal = SavedJournal();
            object preferences = new { ChangeableTransactions = true };
            // The cash payment line referencing event 7 is present in both cases and causes no
            // failure by itself. Only an added general accounting line referencing event 7 blocks
            // the delete.
            var lines = new List<IBusinessEventLineProjection>
            {
                Make<IBusinessEventLineProjection>(new { Id = 1, Type = (int)BusinessEventLineTypes.CashPayment, OriginalEventId = (int?)7 }),
            };
            switch (reason)
            {
                case "transactions not changeable": preferences = new { ChangeableTransactions = false }; break;
                case "referenced by a journal line": lines.Add(Make<IBusinessEventLineProjection>(new { Id = 2, Type = (int)BusinessEventLineTypes.GeneralAccounting, OriginalEventId = (int?)7 })); break;
            }

            var failure = Assert.Single(Failures(new GeneralAccountingEventDeleteValidator().ValidateAggregate(SavedJournalCompany(preferences, lines.ToArray()), journal)));

            Assert.Equal((code, severity), (failure.Code, failure.Severity));
        }

        [Fact]
        public void TaxTransactionValidator_passes_a_good_transaction_and_components_have_no_rules()
        {
            // Composite 15 has children 10 and 12, both present, and the component posts code 10
            // to postable account 2, so all seven results succeed.
            var tax = Tax(15, 10m, true, Component(10, 2));

            var results = new TaxTransactionValidator().Validate(Company(), tax).ToList();

            Assert.Equal(7, results.Count);
            Assert.Empty(Failures(results));
            Assert.Empty(new TaxTransactionComponentValidator().Validate(Company(), tax.Component[0]));
        }

        [Theory]
        [InlineData(77, true, 2, ValidationCodes.TaxCodeTaxCodeMustExist)]
        [InlineData(16, true, 2, ValidationCodes.TaxCodeTaxCodeMustExist)]
        [InlineData(14, true, 2, ValidationCodes.TaxCodeTaxCodeIsCollectedInvalid, ValidationCodes.TaxCodeTaxCodeIsCollectedInvalid)]
        [InlineData(17, true, 2, ValidationCodes.TaxCodeTaxCodeIsCollectedInvalid, ValidationCodes.TaxCodeTaxCodeIsCollectedInvalid)]
        [InlineData(14, false, 2, ValidationCodes.TaxCodeTaxCodeIsNotCollectedAndHasNoPaidBehaviour, ValidationCodes.TaxCodeTaxCodeIsNotCollectedAndHasNoPaidBehaviour)]
        [InlineData(10, true, 3, ValidationCodes.TaxCodeComponentCannotHaveNonPostableAccount)]
        [InlineData(10, true, 99)]
        [InlineData(14, false, 99, ValidationCodes.TaxTransaction_PostableComponentMissingAccountOnSave, ValidationCodes.TaxCodeTaxCodeIsNotCollectedAndHasNoPaidBehaviour, ValidationCodes.TaxCodeTaxCodeIsNotCollectedAndHasNoPaidBehaviour)]
        public void TaxTransactionValidator_checks_the_tax_code_and_component_accounts(int taxCodeId, bool collected, int componentAccountId, params ValidationCodes[] expected)
        {
            // The component always carries the transaction's own tax code. Code 77, and composite
            // 16 whose child 99 is missing, fail existence. Codes 14 and 17 lack behaviours and
            // report their code twice. Header account 3 is non-postable. Account 99 passes with
            // code 10 collected but is reported as missing on save with code 14 paid.
            var tax = Tax(taxCodeId, 10m, collected, Component(taxCodeId, componentAccountId));

            AssertCodes(new TaxTransactionValidator().Validate(Company(), tax), expected);
        }

        // Tax tables: 53-character records (description 25, low end 7, high end 7, rate 6,
        // amount 8) after a 159-character header that starts with the revision date.
        private static string TaxLine(string description, decimal low, decimal high, decimal rate, decimal amount) =>
            description.PadRight(25) + Text(low, 7) + Text(high, 7) + Text(rate, 6) + Text(amount, 8);

        /// <summary>
        /// The invariant culture keeps a dot as the decimal separator. PadLeft right-aligns but
        /// never truncates, so a longer value would shift every later field. For example, 68.3462
        /// in width 8 becomes one space then the digits, and 0.19 in width 6 gets two spaces.
        /// </summary>
        private static string Text(decimal value, int width) => value.ToString(CultureInfo.InvariantCulture).PadLeft(width);

        /// <summary>
        /// The first and third records share a description, so the parser groups them into one
        /// table with two rows. The second record forms a table of its own.
        /// </summary>
        private static readonly string[] TaxLines =
        {
            TaxLine("Tax Free Threshold", 0m, 359m, 0m, 0m),
            TaxLine("Withholding Variation", 0m, 99999m, 0m, 0m),
            TaxLine("Tax Free Threshold", 359m, 438m, 0.19m, 68.3462m),
        };

        /// <summary>
        /// PadRight fills the header out to 159 characters after the date. The plain parser reads
        /// that leading date month first, as the first parser test asserts.
        /// </summary>
        private static string Plain(string revisionDate, params string[] lines) => revisionDate.PadRight(159) + string.Concat(lines);

        /// <summary>
        /// The XML header carries its own revision date, version and minimum product version, and
        /// the XML parser test shows these win over the date in the embedded plain header.
        /// </summary>
        private static string Xml(string body) =>
            $"<TaxTables><Header><MinProductVersion>2024.1</MinProductVersion><Version>3</Version><RevisionDate>2024-07-01</RevisionDate></Header><Body>{body}</Body></TaxTables>";

        /// <summary>
        /// CreateSelfSigned returns the certificate with its private key attached, which Sign
        /// needs. The validity window runs from one day before to one day after now.
        /// </summary>
        private static X509Certificate2 Certificate(string name) =>
            new CertificateRequest($"CN={name}", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));

        /// <summary>An enveloped XML signature over the whole document.</summary>
        private static string Sign(string xml, X509Certificate2 certificate)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            var signedXml = new SignedXml(document) { SigningKey = certificate.GetRSAPrivateKey() };
            // An empty reference URI digests the whole document. The enveloped transform leaves
            // the Signature element out of that digest, so appending it to the root afterwards
            // keeps the signature valid.
            var reference = new Reference(string.Empty);
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();
            // ImportNode is needed because the signature element belongs to a different
            // XmlDocument, and AppendChild rejects nodes from another document.
            document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
            return document.OuterXml;
        }

        /// <summary>
        /// Always signed with Trusted, so only the line records vary between callers.
        /// </summary>
        private static string SignedData(params string[] lines) => Sign(Xml(Plain("01/01/24", lines)), Trusted);

        [Fact]
        public void PlainTaxTableParser_groups_the_fixed_width_lines_by_table()
        {
            // Adds a fully blank 53-character record and a short three-space remainder. The
            // assertions show neither produces a table or row. A plain file reports file version 1
            // and an empty minimum product version.
            var data = Plain("07/01/24", TaxLines.Concat(new[] { new string(' ', 53), "   " }).ToArray());

            var document = new PlainTaxTableParser().Parse(data);

            Assert.Equal((new DateTime(2024, 7, 1), 1, ""), (document.Header.TaxTableVersion.RevisionDate, document.Header.TaxTableVersion.FileVersion, document.Header.MinRequiredProductVersion));
            Assert.Equal(new[] { "Tax Free Threshold", "Withholding Variation" }, document.TaxTableSetUpObjects.Select(a => a.GetDescription()));
            var taxFree = document.TaxTableSetUpObjects[0];
            Assert.Equal(new[] { 0m, 359m }, taxFree.GetLowEnds());
            Assert.Equal(new[] { 359m, 438m }, taxFree.GetHighEnds());
            Assert.Equal(new[] { 0m, 0.19m }, taxFree.GetRates());
            Assert.Equal(new[] { 0m, 68.3462m }, taxFree.GetAmounts());
            Assert.Same(data, document.RawData);
        }

        [Fact]
        public void XmlTaxTableParser_takes_the_header_from_the_xml_and_the_lines_from_its_body()
        {
            // The XML parser delegates the body text to the plain parser it is given. The header
            // date, version 3 and product version come from the XML, not from the plain header.
            var document = new XmlTaxTableParser(new PlainTaxTableParser()).Parse(Xml(Plain("01/01/24", TaxLines)));

            Assert.Equal((new DateTime(2024, 7, 1), 3, "2024.1"), (document.Header.TaxTableVersion.RevisionDate, document.Header.TaxTableVersion.FileVersion, document.Header.MinRequiredProductVersion));
            Assert.Equal(new[] { 0m, 0.19m }, document.TaxTableSetUpObjects[0].GetRates());
        }

        [Fact]
        public void SignedXmlTaxTableParser_parses_data_signed_with_the_trusted_certificate()
        {
            var data = SignedData(TaxLines);

            // The parser takes no certificate, so it depends on the path the static constructor
            // set. RawData is the signed text itself, not a copy rebuilt from it.
            var document = new SignedXmlTaxTableParser().Parse(data);

            Assert.Equal(new DateTime(2024, 7, 1), document.Header.TaxTableVersion.RevisionDate);
            Assert.Equal(2, document.TaxTableSetUpObjects.Count);
            Assert.Same(data, document.RawData);
        }

        [Fact]
        public void SignedXmlTaxTableParser_refuses_data_without_a_trusted_signature()
        {
            // The signature is well formed but made with another key, so parsing throws with the
            // unknown-signature code instead of returning a document.
            var text = Sign(Xml(Plain("01/01/24", TaxLines)), Certificate("Someone else"));

            var error = Assert.Throws<HuxleyServiceException>(() => new SignedXmlTaxTableParser().Parse(text));

            Assert.Equal(ExceptionCodes.UnknownDigitalSignature, error.ExceptionCode);
        }

        [Theory]
        [InlineData("same", ValidationCodes.Success)]
        [InlineData("stored rate differs", ValidationCodes.PayRunTaxTableDataWasNotCorrect)]
        [InlineData("older revision", ValidationCodes.PayRunTaxTableDataWasNotCorrect)]
        [InlineData("table not stored", ValidationCodes.PayRunTaxTableDataWasNotCorrect)]
        public void TaxTableDataValidator_passes_only_stored_tables_equal_to_the_signed_data(string stored, ValidationCodes expected)
        {
            // Each stored row holds the same four fields as a fixed-width record, which lets the
            // validator compare them field by field.
            ITaxTableLineProjection Row(decimal low, decimal high, decimal rate, decimal amount) =>
                Make<ITaxTableLineProjection>(new { LowEnd = low, HighEnd = high, TaxRate = rate, TaxAmount = amount });
            ITaxTableProjection Table(int id, string description, params ITaxTableLineProjection[] rows) =>
                Make<ITaxTableProjection>(new { Id = id, Description = description, RevisionDate = stored == "older revision" ? new DateTime(2023, 7, 1) : new DateTime(2024, 7, 1), Lines = (IList<ITaxTableLineProjection>)rows.ToList() });

            // The list is typed as object so the data projection appended below can sit beside the
            // tables in one scope. The cases change one stored rate, the stored revision date, or
            // the number of signed tables.
            var tables = new List<object>
            {
                Table(1, "Tax Free Threshold", Row(0m, 359m, 0m, 0m), Row(359m, 438m, stored == "stored rate differs" ? 0.2m : 0.19m, 68.3462m)),
                Table(2, "Withholding Variation", Row(0m, 99999m, 0m, 0m)),
            };
            var lines = TaxLines.ToList();
            if (stored == "table not stored")
            {
                // The signed data gains a third table with no stored counterpart. Both stored
                // tables still match, yet the check fails.
                lines.Add(TaxLine("Foreign Resident", 0m, 99999m, 0.325m, 0m));
            }

            var context = Scope(tables.Append(Make<ITaxTableDataProjection>(new { Id = 1, Data = SignedData(lines.ToArray()) })).ToArray());

            // The pay run parameters are empty, so the outcome rests only on the stored tables and
            // the signed data. Every case yields a single result on IsTaxTableValid.
            var result = Assert.Single(new TaxTableDataValidator().Validate(context, New<IPayRunParameters>()));

            Assert.Equal((expected, "IsTaxTableValid"), (result.Code, result.PropertyName));
        }
    }
}
