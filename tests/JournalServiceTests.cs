/*
 * Tests for the journal-posting services. Each test builds a small in-memory company file
 * (accounts, accounting properties, sequences, a tax code and a job), wraps it in a Tree of
 * business operations, and calls a service on that tree. The test then flattens the operations the
 * service added beneath the root and checks saved aggregates, balance and register updates,
 * sequence changes and bank feed operations. When updating, deleting or reversing, the stored
 * journal is passed both as a record and as the ExistingTransactionsKey scoped value, and it is
 * found through its BusinessEventId. No state is shared between tests except the static constants
 * and helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.ProfitSplit;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.JalviBex.Extensions;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Extensions;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SystemServices;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.CommonLedger;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// Every test builds fresh records and a fresh tree, so the operations from one service call
    /// are never mixed with those of another test.
    /// </summary>
    public class JournalServiceTests
    {
        /// <summary>
        /// The account ids are used in Company, in the line tuples and in the expected values. The
        /// job and GST code ids lie outside the account id range, so an assert on an account id
        /// cannot match them.
        /// </summary>
        private const int Bank = 1, GstPaid = 2, CurrentEarnings = 3, RetainedEarnings = 4, Sales = 5, Expenses = 6, Job = 40, GstCode = 30;

        /// <summary>
        /// Under Properties(2026) the current year starts on 2025-07-01, so journals dated on this
        /// day post in the current financial year.
        /// </summary>
        private static readonly DateTime September = new DateTime(2025, 9, 15);

        /// <summary>
        /// The profit and loss flag follows the AccountType order, so Income and every type after
        /// it counts. In these tests that covers Sales, Expenses and OtherIncome; Asset and Equity
        /// do not count.
        /// </summary>
        private static IAccountProjection Account(int id, AccountType type, bool isCredit) => Make<IAccountProjection>(a =>
        {
            a.Id = id;
            a.AccountType = type;
            a.IsCredit = isCredit;
            a.IsProfitAndLossAccount = type >= AccountType.Income;
            a.OpeningBalance = 0m;
        });

        /// <summary>
        /// Fiscal year N starts on 1 July of N−1 and ends in month 6. For example, 2026 runs from
        /// 2025-07-01 to June 2026, and 2027 would start on 2026-07-01.
        /// </summary>
        private static IAccountingPropertiesValidationProjection Properties(int fiscalYear) => Make<IAccountingPropertiesValidationProjection>(a =>
        {
            a.ConvertDate = new DateTime(2020, 7, 1);
            a.StartOfFinancialYear = new DateTime(fiscalYear - 1, 7, 1);
            a.CurrentFiscalYear = fiscalYear;
            a.LastFiscalMonth = 6;
        });

        /// <summary>
        /// The next number is LastNumber + 1, formatted with D6 after the prefix; for example, a GJ
        /// sequence at 7 gives "GJ000008". A null accountId makes a company-wide sequence, while a
        /// set one belongs to that account. MaxValue 999999 is the largest six-digit number.
        /// </summary>
        private static ISequenceNumberProjection Sequence(int id, int? accountId, int eventType, string prefix, long lastNumber) =>
            Make<ISequenceNumberProjection>(a =>
            {
                a.Id = id;
                a.AccountId = accountId;
                a.EventType = eventType;
                a.Prefix = prefix;
                a.FormatSpecifier = "D6";
                a.LastNumber = lastNumber;
                a.MaxValue = 999999L;
            });

        // Bank, GST paid, current and retained earnings, sales and expenses; the financial year
        // 2025-26; the journal, receipt and bank cheque sequences; a GST code and a job.
        private static List<object> Company(int fiscalYear = 2026) => new List<object>
        {
            Account(Bank, AccountType.Asset, false), Account(GstPaid, AccountType.Asset, false),
            Account(CurrentEarnings, AccountType.Equity, true), Account(RetainedEarnings, AccountType.Equity, true),
            Account(Sales, AccountType.Income, true), Account(Expenses, AccountType.Expense, false),
            Properties(fiscalYear),
            Make<IDefaultAccountSettingValidationProjection>(a => { a.SettingType = DefaultAccountSettingType.CurrentEarnings; a.AccountId = CurrentEarnings; }),
            Make<IDefaultAccountSettingValidationProjection>(a => { a.SettingType = DefaultAccountSettingType.RetainedEarnings; a.AccountId = RetainedEarnings; }),
            Sequence(20, null, (int)IdentifierSequenceEventType.GeneralJournal, "GJ", 7),
            Sequence(21, null, (int)IdentifierSequenceEventType.CashReceipt, "CR", 40),
            Sequence(22, Bank, 2, "", 99),
            Make<ITaxCodeProjection>(a => { a.Id = GstCode; a.CodeType = TaxCodeType.Goods; }),
            Make<IJobProjection>(a => a.Id = Job),
        };

        /// <summary>
        /// The existing journals are added to the records and also set as the
        /// ExistingTransactionsKey scoped value. Update, delete and reversal services look up the
        /// stored journal of an event by its BusinessEventId, so Journal(15, 12, ...) pairs with an
        /// event whose id is 12.
        /// </summary>
        private static Tree<IBusinessOperation> Tree(IEnumerable<object> records, params IJournalTransaction[] existing)
        {
            // The existing journals are concatenated before ToArray, so the records and the scoped
            // value hold the same instances.
            var tree = CompanyFileContext.Tree(records.Concat(existing).ToArray());
            tree.SetScopedValue(ScopedValues.ExistingTransactionsKey, (IEnumerable<IJournalTransaction>)existing);
            return tree;
        }

        /// <summary>
        /// The amount is written through Amount.Value. Here isCredit chooses the side and amount is
        /// the size.
        /// </summary>
        private static IJournalLine Line(int account, decimal amount, bool isCredit) => Make<IJournalLine>(a =>
        {
            a.AccountId = account;
            a.Amount.Value = amount;
            a.IsCredit = isCredit;
        });

        /// <summary>
        /// Every journal is dated September, so it falls in the current year unless a test changes
        /// the date.
        /// </summary>
        private static IJournalTransaction Journal(int id, int businessEventId, params (int Account, decimal Amount, bool IsCredit)[] lines)
        {
            var journal = Make<IJournalTransaction>(a =>
            {
                a.Id = id;
                a.BusinessEventId = businessEventId;
                a.DateOccurred = September;
            });
            foreach (var line in lines)
            {
                journal.JournalLines.Add(Line(line.Account, line.Amount, line.IsCredit));
            }

            // This call comes after the loop, once every line is in JournalLines.
            journal.UpdateJournalParent();
            return journal;
        }

        /// <summary>
        /// Each tax transaction gets one component of the given kind, always on the GST code. The
        /// component type decides which lines it posts, as the TaxTransactionJournalBuilder test
        /// shows.
        /// </summary>
        private static ITaxTransaction Tax<TComponent>(int accountId, decimal amount) where TComponent : class, ITaxTransactionComponent
        {
            var tax = New<ITaxTransaction>();
            tax.Component.Add(Make<TComponent>(a =>
            {
                a.TaxCodeId = GstCode;
                a.AccountId = accountId;
                a.Amount.Value = amount;
            }));
            return tax;
        }

        /// <summary>
        /// An id of 0 makes a new event (IsNew); a non-zero id stands for a stored event with a
        /// matching business event id. The journal balances with a 100 debit plus 10 claimable GST
        /// against a 110 bank credit.
        /// </summary>
        private static ISAPIGeneralAccountingEvent GeneralJournal(int id = 0)
        {
            var journal = Make<ISAPIGeneralAccountingEvent>(a =>
            {
                a.Id = id;
                a.IsNew = id == 0;
                a.DateOccurred = September;
                a.Memo = "Office supplies";
            });
            // The 10 GST is not in this line's 100. Posting adds it as a separate GstPaid debit
            // after the event's own lines, which gives 100 + 10 = 110 against the bank line.
            journal.Lines.Add(Make<ISAPIGeneralAccountingEventLine>(a => { a.AccountId = Expenses; a.Amount.Value = 100m; a.TaxTransaction = Tax<IClaimableComponent>(GstPaid, 10m); }));
            journal.Lines.Add(Make<ISAPIGeneralAccountingEventLine>(a => { a.AccountId = Bank; a.Amount.Value = 110m; a.IsCredit = true; }));
            return journal;
        }

        // A payment of 100 and 10 GST for expenses out of the bank, or a receipt of 50 from sales.
        private static ISAPICashPaymentEvent Payment(int id = 0) => Make<ISAPICashPaymentEvent>(a =>
        {
            // The header Amount is 100 but the bank posts 110, because the line's claimable 10 GST
            // is added. UnitCount 2 is carried onto the expense journal line.
            a.Id = id;
            a.IsNew = id == 0;
            a.AccountId = Bank;
            a.DateOccurred = September;
            a.Amount = new AmountValue(100m);
            a.Lines.Add(Make<ISAPICashPaymentEventLine>(l => { l.AccountId = Expenses; l.Amount.Value = 100m; l.UnitCount = 2m; l.TaxTransaction = Tax<IClaimableComponent>(GstPaid, 10m); }));
        });

        /// <summary>
        /// A receipt with no tax: a bank debit of 50 and a sales credit of 50.
        /// </summary>
        private static ISAPICashReceiptEvent Receipt(int id = 0) => Make<ISAPICashReceiptEvent>(a =>
        {
            a.Id = id;
            a.IsNew = id == 0;
            a.AccountId = Bank;
            a.DateOccurred = September;
            a.Amount = new AmountValue(50m);
            a.Lines.Add(Make<ISAPICashReceiptEventLine>(l => { l.AccountId = Sales; l.Amount.Value = 50m; }));
        });

        /// <summary>
        /// A depth-first, pre-order walk: each child's item comes before its descendants, and the
        /// root's own item is left out. Tests that use Last(), Single() or list positions depend on
        /// this order.
        /// </summary>
        private static IEnumerable<IBusinessOperation> Ops(Tree<IBusinessOperation> node) =>
            node.Children.SelectMany(a => new[] { a.Item }.Concat(Ops(a)));

        /// <summary>
        /// Returns the instance of each save operation for T, in tree order, so the same objects
        /// the service saved can be compared by reference.
        /// </summary>
        private static List<T> Saved<T>(Tree<IBusinessOperation> tree) =>
            Ops(tree).OfType<SaveAggregateBusinessOperation<T>>().Select(a => a.Instance).ToList();

        /// <summary>
        /// AccountId.Value takes the value of the nullable id, so every line compared this way must
        /// have an account.
        /// </summary>
        private static IEnumerable<(int, decimal, bool)> Lines(IJournalTransaction journal) =>
            journal.JournalLines.Select(a => (a.AccountId.Value, a.Amount.Value, a.IsCredit));

        // Net current balance change by account, without the accounts whose changes cancel out.
        private static IDictionary<int, decimal> Balances(Tree<IBusinessOperation> tree) =>
            Ops(tree).OfType<AccountBalanceUpdateBusinessOperation>().GroupBy(a => a.AccountId)
                .Select(a => (a.Key, Sum: a.Sum(b => b.Amount))).Where(a => a.Sum != 0).ToDictionary(a => a.Key, a => a.Sum);

        // ---- Journals ---------------------------------------------------------------------------

        [Fact]
        public void InsertTransaction_saves_the_journal_and_posts_each_line_to_its_account_and_job()
        {
            // A new journal for business event 9, with a debit to expenses and a credit to the
            // bank. Only the expense line has a job.
            var journal = Journal(0, 9, (Expenses, 100m, false), (Bank, 100m, true));
            journal.JournalLines[0].JobId = Job;
            var tree = Tree(Company());

            // The returned node's Item is the save operation for the journal.
            var saved = new JournalService().InsertTransaction(tree, journal, true);

            // The saved instance is the journal that was passed in, checked by reference.
            Assert.Same(journal, ((SaveAggregateBusinessOperation<IJournalTransaction>)saved.Item).Instance);
            Assert.NotNull(journal.DatePosted);
            // A profit and loss account also posts to retained earnings.
            Assert.Equal(new Dictionary<int, decimal> { [Expenses] = 100m, [Bank] = -100m, [RetainedEarnings] = -100m }, Balances(tree));
            // Debits are positive and credits negative. Register updates follow the lines: the
            // expense line, then the retained earnings posting it causes, then the bank line, all
            // in year 2025, month 9 from DateOccurred.
            Assert.Equal(new[] { (Expenses, 2025, 9, 100m), (RetainedEarnings, 2025, 9, -100m), (Bank, 2025, 9, -100m) },
                Ops(tree).OfType<AccountRegisterUpdateBusinessOperation>().Select(a => (a.AccountId, a.Year, a.Month, a.Amount)));
            // Only the job line posts to the job register and job balance, so each has exactly one
            // operation.
            Assert.Equal((Job, Expenses, 100m), Ops(tree).OfType<JobRegisterUpdateExpenseBusinessOperation>().Select(a => (a.JobId, a.AccountId, a.YearToDateAmount)).Single());
            Assert.Equal((Job, Expenses, 100m), Ops(tree).OfType<JobBalanceUpdateBusinessOperation>().Select(a => (a.JobId, a.AccountId, a.Amount)).Single());

            // A journal with no business event is refused with this code. A fresh tree is used so
            // the first call's operations don't matter.
            journal.BusinessEventId = 0;
            var error = Assert.Throws<HuxleyApplicationException>(() => new JournalService().InsertTransaction(Tree(Company()), journal, true));
            Assert.Equal(ExceptionCodes.BusinessEventNotCreatedForTransaction, error.Code);
        }

        /// <summary>
        /// The current year starts on 2025-07-01. On 2025-06-30 the expense balance doesn't move
        /// (it is absent from Balances after zero sums are dropped), while on 2025-07-01 it does;
        /// the register is updated in both cases.
        /// </summary>
        [Theory]
        [InlineData(2025, 6, 30, false)]
        [InlineData(2025, 7, 1, true)]
        public void InsertTransaction_moves_profit_and_loss_balances_only_in_the_current_year(int year, int month, int day, bool moved)
        {
            var journal = Journal(0, 9, (Expenses, 100m, false), (Bank, 100m, true));
            journal.DateOccurred = new DateTime(year, month, day);
            var tree = Tree(Company());

            new JournalService().InsertTransaction(tree, journal, true);

            Assert.Equal(moved, Balances(tree).ContainsKey(Expenses));
            Assert.Contains(Ops(tree).OfType<AccountRegisterUpdateBusinessOperation>(), a => a.AccountId == Expenses);
        }

        /// <summary>
        /// A system delete with no group gives the reversal the journal's own id 15 as its group. A
        /// user delete keeps the journal's existing group 3.
        /// </summary>
        [Theory]
        [InlineData(true, null, IBTEntityBase.AuditOperationTypes.SystemDelete, 15)]
        [InlineData(false, 3, IBTEntityBase.AuditOperationTypes.Delete, 3)]
        public void DeleteTransaction_marks_the_journal_deleted_and_posts_a_reversing_copy(bool isSystemDelete, int? groupId,
            IBTEntityBase.AuditOperationTypes audit, int expectedGroupId)
        {
            // Id 15 marks a stored journal. The deleted original is identified by this id.
            var journal = Journal(15, 9, (Expenses, 100m, false), (Bank, 100m, true));
            journal.GroupId = groupId;
            var tree = Tree(Company());

            new JournalService().DeleteTransaction(tree, journal, isSystemDelete);

            // Both kinds of delete mark the original as system-deleted.
            Assert.Equal(15, Ops(tree).OfType<MarkTransactionJournalAsSystemDeletedBusinessOperation>().Single().JournalTransactionId);
            var reversal = Saved<IJournalTransaction>(tree).Single();
            // The reversal has the same accounts and amounts with each side flipped.
            Assert.Equal(new[] { (Expenses, 100m, true), (Bank, 100m, false) }, Lines(reversal));
            // The reversal is a new posted journal (id 0) with no business event of its own.
            Assert.Equal((0, JStatus.Posted, (int)audit, expectedGroupId, (int?)null), (reversal.Id, reversal.EntryStatus, reversal.AuditOperationType, reversal.GroupId, reversal.BusinessEventId));
            // The original's lines keep their sides, so the reversal is built on separate line
            // objects.
            Assert.Equal(new[] { false, true }, journal.JournalLines.Select(a => a.IsCredit));
            // The balance changes are the exact negatives of the insert case.
            Assert.Equal(new Dictionary<int, decimal> { [Expenses] = -100m, [Bank] = 100m, [RetainedEarnings] = 100m }, Balances(tree));
        }

        /// <summary>
        /// Rows, given an existing 100 expense debit "Paper": a debit of 30 gives 130; a credit of
        /// 30 nets to a 70 debit; a credit of 130 nets to a 30 credit, so the side flips; a credit
        /// of 100 nets to zero and the line is removed, so SingleOrDefault yields (0, false, null);
        /// a Bank line is appended and leaves the expense line alone.
        /// </summary>
        [Theory]
        [InlineData(Expenses, 30, false, 130, false, "Paper; Pens")]
        [InlineData(Expenses, 30, true, 70, false, "Paper; Pens")]
        [InlineData(Expenses, 130, true, 30, true, "Paper; Pens")]
        [InlineData(Expenses, 100, true, 0, false, null)]
        [InlineData(Bank, 30, false, 100, false, "Paper")]
        public void ConsolidateLineIntoJournalLines_merges_a_line_into_the_first_of_its_account(int account, int amount, bool isCredit,
            int expectedAmount, bool expectedIsCredit, string expectedDescription)
        {
            var lines = new List<IJournalLine> { Line(Expenses, 100m, false) };
            lines[0].Description = "Paper";
            var line = Line(account, amount, isCredit);
            line.Description = "Pens";

            // Lines are merged in place in the list that is passed.
            new JournalService().ConsolidateLineIntoJournalLines(lines, line, true);

            // Opposite sides net off (a line that nets to nothing goes); another account is added.
            var merged = lines.Where(a => a.AccountId == Expenses).Select(a => ((int)a.Amount.Value, a.IsCredit, a.Description)).SingleOrDefault();
            Assert.Equal((expectedAmount, expectedIsCredit, expectedDescription), merged);
            // The incoming line object is added only when no line of its account exists; a merge
            // changes the existing line instead.
            Assert.Equal(account == Bank, lines.Contains(line));
        }

        [Fact]
        public void GetNewNormalizedJournalLine_posts_a_negative_amount_and_foreign_amount_as_positive_on_the_other_side()
        {
            // The arguments include a −50 debit and a −20 foreign amount; each comes back as its
            // size on the credit side.
            var line = new JournalService().GetNewNormalizedJournalLine(GstPaid, -50m, false, null, string.Empty, -20m);

            Assert.Equal((50m, true, 20m), (line.Amount.Value, line.IsCredit, line.AmountForeign));
        }

        /// <summary>
        /// With isCredit false: a post-event component credits the tax account and debits the line
        /// account; a claimable one debits the tax account and, when there is an event account,
        /// credits it; a withheld one does the opposite of claimable; an expensed one posts to the
        /// line account instead of the tax account (this row uses −10, which flips the sides); the
        /// base interface posts nothing.
        /// </summary>
        [Theory]
        [InlineData(typeof(IPostEventComponent), null, false, new object[] { GstPaid, true, Expenses, false })]
        [InlineData(typeof(IClaimableComponent), Bank, false, new object[] { GstPaid, false, Bank, true })]
        [InlineData(typeof(IClaimableComponent), null, false, new object[] { GstPaid, false })]
        [InlineData(typeof(IWithheldComponent), Bank, false, new object[] { GstPaid, true, Bank, false })]
        [InlineData(typeof(IExpensedComponent), Bank, true, new object[] { Expenses, true, Bank, false })]
        [InlineData(typeof(ITaxTransactionComponent), Bank, false, new object[0])]
        public void TaxTransactionJournalBuilder_posts_each_kind_of_tax_component_its_own_way(Type kind, int? eventAccountId, bool negative, object[] expected)
        {
            // A negative amount posts its size on the other sides.
            var component = (ITaxTransactionComponent)typeof(CompanyFileContext).GetMethod(nameof(New)).MakeGenericMethod(kind).Invoke(null, null);
            // The ?. skips component types that have no AccountId property.
            kind.GetProperty("AccountId")?.SetValue(component, GstPaid);
            component.Amount.Value = negative ? -10m : 10m;
            var journal = New<IJournalTransaction>();

            var lines = new TaxTransactionJournalBuilder().SetTaxTransactionComponent(component).SetIsCredit(false)
                .SetEventAccountId(eventAccountId).SetLineAccountId(Expenses).Build(journal);

            Assert.Equal(expected, lines.SelectMany(a => new object[] { a.AccountId, a.IsCredit }));
            // Each line carries the size 10, including when the component amount is −10.
            Assert.All(lines, a => Assert.Equal(10m, a.Amount.Value));
            // The returned lines are the lines added to the journal, in the same order.
            Assert.Equal(lines, journal.JournalLines);
        }

        /// <summary>
        /// With a 10% rate: 110 inclusive gives 100. Exactly, 105 gives 95.45, but
        /// RoundDownNearestDollar yields 95 and Truncate 96. For luxury car, 50000 is below the
        /// threshold and loses nothing, while 100000 gives 100000 − (100000 − 60000) ÷ 11 =
        /// 96363.64, where 60000 = 66000 ÷ 1.1. Expatriate withholding grosses up: 90 ÷ 0.9 = 100.
        /// </summary>
        [Theory]
        [InlineData(TaxCodeType.Goods, null, 110, 100)]
        [InlineData(TaxCodeType.Goods, "RoundDownNearestDollar", 105, 95)]
        [InlineData(TaxCodeType.Goods, "Truncate", 105, 96)]
        [InlineData(TaxCodeType.LuxuryCar, null, 50000, 50000)]
        [InlineData(TaxCodeType.LuxuryCar, null, 100000, 96363.64)]
        [InlineData(TaxCodeType.ExpatriateWithholding, null, 90, 100)]
        public void GetTaxExclusiveAmount_takes_the_tax_out_by_the_code(TaxCodeType type, string rounding, decimal inclusive, decimal expected)
        {
            var code = Make<ITaxCodeProjection>(a =>
            {
                a.CodeType = type;
                a.Rate = 10d;
                a.Threshold = 66000m;
                a.RoundingMethod = rounding;
            });

            // Results are rounded to two places before comparing, and an empty tax code dictionary
            // is passed.
            Assert.Equal(expected, Math.Round(code.GetTaxExclusiveAmount(new Dictionary<int, ITaxCodeProjection>(), inclusive), 2));
        }

        // ---- General journals -------------------------------------------------------------------

        [Fact]
        public void GeneralJournal_insert_numbers_it_and_posts_its_lines_and_their_tax()
        {
            // A new event with id 0. The GJ sequence stands at 7.
            var journal = GeneralJournal();
            var tree = Tree(Company());

            new GeneralAccountingService().InsertItem(tree, journal);

            // The number is taken from the GJ sequence: 7 + 1 = 8 with the "GJ" prefix and D6.
            Assert.Equal("GJ000008", journal.EventId);
            Assert.Equal(8, Ops(tree).OfType<SequenceNumberChangedBusinessOperation>().Single().SequenceNumber.LastNumber);
            var posted = Saved<IJournalTransaction>(tree).Single();
            // The posted journal takes its type, description, identifier and business event from
            // the general journal event.
            Assert.Equal((SourceJournalType.GeneralJournal, "Office supplies", "GJ000008", journal), (posted.JournalType, posted.Description, posted.EventIdentifier, posted.BusinessEvent));
            // The GST debit comes after the event's two lines.
            Assert.Equal(new[] { (Expenses, 100m, false), (Bank, 110m, true), (GstPaid, 10m, false) }, Lines(posted));
            Assert.All(posted.JournalLines, a => Assert.Same(posted, a.JournalParent));
            Assert.Equal((true, true), (journal.IsFinanciallyEditable, journal.IsFinanciallyDeletable));
            // Event lines are numbered from 0 in their order.
            Assert.Equal(new[] { 0, 1 }, journal.Lines.Cast<IOrderedLine>().Select(a => a.LineNumber));
            // The line's tax transaction takes the event's date.
            Assert.Equal(September, journal.Lines[0].TaxTransaction.Date);
            // The event itself is saved, as well as its journal.
            Assert.Same(journal, Saved<ISAPIGeneralAccountingEvent>(tree).Single());
        }

        [Fact]
        public void GeneralJournal_update_reverse_and_delete_replace_or_reverse_its_journal()
        {
            // The stored journal 15 belongs to event 12, and its bank line is cleared and
            // reconciled on 2025-09-30.
            var journal = GeneralJournal(12);
            journal.EventId = "GJ000005";
            var stored = Journal(15, 12, (Expenses, 100m, false), (Bank, 110m, true), (GstPaid, 10m, false));
            stored.EventIdentifier = "GJ000005";
            stored.JournalLines[1].Cleared = true;
            stored.JournalLines[1].ReconciledDate = new DateTime(2025, 9, 30);
            var service = new GeneralAccountingService();

            var update = Tree(Company(), stored);
            // The update is given a second copy of event 12 as its third argument.
            service.UpdateItem(update, journal, GeneralJournal(12));

            // The old journal 15 is marked deleted.
            Assert.Equal(15, Ops(update).OfType<MarkTransactionJournalAsSystemDeletedBusinessOperation>().Single().JournalTransactionId);
            var journals = Saved<IJournalTransaction>(update);
            // Two journals are saved: first a posted one, then an unposted one.
            Assert.Equal(new[] { JStatus.Posted, JStatus.Unposted }, journals.Select(a => a.EntryStatus));
            // The second journal is grouped under the old journal's id 15 and audited as an
            // update.
            Assert.Equal((15, (int)IBTEntityBase.AuditOperationTypes.Update), (journals[1].GroupId, journals[1].AuditOperationType));
            // The bank line keeps its reconciliation.
            Assert.Equal(new DateTime?[] { null, new DateTime(2025, 9, 30), null }, journals[1].JournalLines.Select(a => a.ReconciledDate));

            // A reversal on a fresh tree takes the next GJ number, 8. Its memo names the reversed
            // event and the event date in en-AU short form, e.g. "15/09/2025". It is new (id 0)
            // and points back to event 12 twice.
            var reversal = service.GetReversal(Tree(Company()), journal);
            Assert.Equal(("GJ000008", "Reversal; GJ000005; " + September.ToString("d", CultureInfo.GetCultureInfo("en-AU")), 0, 12, 12), (reversal.EventId, reversal.Memo, reversal.Id, reversal.ReversalBusinessEventId, reversal.ReversedGeneralAccountingEventId));
            // The reversal flips each line, while the original's lines keep their sides.
            Assert.Equal(new[] { true, false }, reversal.Lines.Select(a => a.IsCredit));
            Assert.Equal(new[] { false, true }, journal.Lines.Select(a => a.IsCredit));

            var delete = Tree(Company(), stored);
            // Deleting posts a fully flipped copy of the stored journal and removes bank feed
            // suggestion dismissals for event 12. The event's own delete comes last among the
            // root's children.
            service.DeleteItem(delete, journal);

            Assert.Equal(new[] { (Expenses, 100m, true), (Bank, 110m, false), (GstPaid, 10m, true) }, Lines(Saved<IJournalTransaction>(delete).Single()));
            Assert.Equal(new[] { 12 }, Ops(delete).OfType<DeleteBankFeedRecordSuggestionDismissalByBusinessEventIdsBusinessOperation>().Single().BusinessEventIds);
            Assert.IsType<DeleteAggregateBusinessOperation<ISAPIGeneralAccountingEvent>>(delete.Children.Last().Item);
        }

        [Fact]
        public void GeneralJournal_DeleteItems_deletes_mapped_journals_with_their_lines_and_tax_and_winds_the_sequence_back()
        {
            // Two projections, for events 12 and 13, each with one line whose tax transaction is
            // 80 or 81, are mapped to general accounting events.
            var journals = new[] { (12, "GJ000006", 80), (13, "GJ000007", 81) }.Select(j => GeneralAccountingService.MapToGeneralAccountingEvent(Make<IBusinessEventProjection>(a =>
            {
                a.Id = j.Item1;
                a.EventId = j.Item2;
                a.EventLines.Add(Make<IBusinessEventLineProjection>(l => l.TaxTransactionId = j.Item3));
            }))).ToList();
            var tree = Tree(Company());

            // Deleting as a batch yields one operation per kind of record, holding every event or
            // tax transaction id.
            new GeneralAccountingService().DeleteItems(tree, journals);

            var ops = Ops(tree).ToList();
            Assert.Equal(new[] { 12, 13 }, ops.OfType<DeleteEventPropertyByBusinessEventIdsBusinessOperation>().Single().BusinessEventIds);
            Assert.Equal(new[] { 80, 81 }, ops.OfType<DeleteTaxTransactionComponentByTaxTransactionIdsBusinessOperation>().Single().TaxTransactionIds);
            Assert.Equal(new[] { 12, 13 }, ops.OfType<DeleteBusinessEventLineByBusinessEventIdsBusinessOperation>().Single().BusinessEventIds);
            Assert.Equal(new[] { 80, 81 }, ops.OfType<DeleteTaxTransactionByRecordIdsBusinessOperation>().Single().TaxTransactionIds);
            Assert.Equal(journals, ops.OfType<BulkDeleteAggregateBusinessOperation<IGeneralAccountingEvent>>().Single().Instances);
            // The deleted events had numbers 6 and 7, the top of the sequence, so it goes back to
            // 5. Last() is used because more than one sequence change may be emitted.
            Assert.Equal(5, ops.OfType<SequenceNumberChangedBusinessOperation>().Last().SequenceNumber.LastNumber);
        }

        // ---- Cash payments and receipts -----------------------------------------------------------

        [Fact]
        public void CashPayment_and_CashReceipt_insert_take_their_number_and_post_and_delete_reverse_it()
        {
            // The bank's own sequence (id 22, empty prefix, last 99) gives "000100". The payment
            // is marked with the JalviBex source and gets a LifecycleUID.
            var payment = Payment();
            var payments = Tree(Company());
            new CashPaymentService().InsertItem(payments, payment);

            Assert.Equal(("000100", TransactionSourceOption.JalviBex, true), (payment.EventId, payment.CashPaymentEventSource, payment.LifecycleUID.HasValue));
            var paid = Saved<IJournalTransaction>(payments).Single();
            Assert.Equal(SourceJournalType.CashExpense, paid.JournalType);
            // The bank credit of 110 (100 plus 10 GST) comes first, then the expense and GST
            // debits.
            Assert.Equal(new[] { (Bank, 110m, true), (Expenses, 100m, false), (GstPaid, 10m, false) }, Lines(paid));
            Assert.Equal(2m, paid.JournalLines[1].UnitCount);
            Assert.Equal(100, Ops(payments).OfType<AccountIdentifierSequenceChangedBusinessOperation>().Single().SequenceNumber.LastNumber);

            var typed = Payment();
            typed.EventId = "1005";
            // With the bank's sequence removed, the typed number "1005" is kept and no sequence
            // change is emitted, but the payment still posts.
            var unsequenced = Tree(Company().Where(a => (a as ISequenceNumberProjection)?.AccountId != Bank));
            new CashPaymentService().InsertItem(unsequenced, typed);
            Assert.Equal(("1005", 0), (typed.EventId, Ops(unsequenced).OfType<AccountIdentifierSequenceChangedBusinessOperation>().Count()));
            Assert.Single(Saved<IJournalTransaction>(unsequenced));

            var receipt = Receipt();
            var receipts = Tree(Company());
            new CashReceiptService().InsertItem(receipts, receipt);

            // Receipts use the company-wide CR sequence: 40 + 1 gives "CR000041". The source is
            // left as NotSpecified.
            Assert.Equal(("CR000041", TransactionSourceOption.NotSpecified), (receipt.EventId, receipt.CashReceiptEventSource));
            Assert.Equal(new[] { (Bank, 50m, false), (Sales, 50m, true) }, Lines(Saved<IJournalTransaction>(receipts).Single()));

            // Each delete finds its stored journal by business event id (12 for the payment, 13
            // for the receipt).
            var deletePayment = Tree(Company(), Journal(15, 12, (Bank, 110m, true), (Expenses, 100m, false), (GstPaid, 10m, false)));
            new CashPaymentService().DeleteItem(deletePayment, Payment(12));
            var deleteReceipt = Tree(Company(), Journal(16, 13, (Bank, 50m, false), (Sales, 50m, true)));
            new CashReceiptService().DeleteItem(deleteReceipt, Receipt(13));

            // Each delete posts the stored journal with its sides flipped and removes the reversal
            // reference for its own event id.
            Assert.Equal(new[] { (Bank, 110m, false), (Expenses, 100m, true), (GstPaid, 10m, true) }, Lines(Saved<IJournalTransaction>(deletePayment).Single()));
            Assert.Equal(12, Ops(deletePayment).OfType<RemoveReversalReferenceToCashPaymentEventBusinessOperation>().Single().EventId);
            Assert.Equal(new[] { (Bank, 50m, true), (Sales, 50m, false) }, Lines(Saved<IJournalTransaction>(deleteReceipt).Single()));
            Assert.Equal(13, Ops(deleteReceipt).OfType<RemoveReversalReferenceToCashReceiptEventBusinessOperation>().Single().EventId);
            // The receipt's own delete is the last operation under the root.
            Assert.IsType<DeleteAggregateBusinessOperation<ISAPICashReceiptEvent>>(deleteReceipt.Children.Last().Item);
        }

        [Fact]
        public void CashPayment_update_moves_the_reconciliation_and_bank_feed_approval_to_the_new_bank_line()
        {
            var payment = Payment(12);
            payment.EventId = "000100";
            var stored = Journal(15, 12, (Bank, 110m, true), (Expenses, 100m, false), (GstPaid, 10m, false));
            stored.EventIdentifier = "000100";
            stored.JournalLines[0].Id = 501;
            stored.JournalLines[0].Cleared = true;
            stored.JournalLines[0].ReconciledDate = new DateTime(2025, 9, 30);
            var tree = Tree(Company().Append(Make<ISAPIBankFeedJournalLine>(a => { a.BankFeedTransactionId = 70; a.JournalLine = stored.JournalLines[0]; })), stored);
            // The BankFeedFullTransactionsFromDb scoped value is set for this update.
            tree.SetScopedValue(ScopedValues.BankFeedFullTransactionsFromDb, true);

            new CashPaymentService().UpdateItem(tree, payment, Payment(12));

            // The replacement journal is the last one saved.
            var posted = Saved<IJournalTransaction>(tree).Last();
            Assert.Equal(new[] { (Bank, 110m, true), (Expenses, 100m, false), (GstPaid, 10m, false) }, Lines(posted));
            // The new bank line takes over the old line's reconciled date and its bank feed link
            // to transaction 70.
            Assert.Equal((new DateTime(2025, 9, 30), 70), (posted.JournalLines[0].ReconciledDate.Value, posted.JournalLines[0].BankFeedJournalLine.BankFeedTransactionId));
            // Last() picks the final status update, which approves transaction 70 again for the
            // new line.
            Assert.Equal((FeedTransactionStatus.Approved, 70), Ops(tree).OfType<BankFeedTransactionStatusUpdateBusinessOperation>().Select(a => (a.Status, a.BankFeedTransactionIds.Single())).Last());
        }

        /// <summary>
        /// Rows: not included anywhere gives editable and deletable; inside a bank deposit receipt,
        /// neither; inside an electronic payment, editable but not deletable; already
        /// electronically processed, neither.
        /// </summary>
        [Theory]
        [InlineData(null, true, true)]
        [InlineData("deposit", false, false)]
        [InlineData("electronic payment", true, false)]
        [InlineData("processed", false, false)]
        public void CashPayment_in_a_bank_deposit_or_electronic_payment_cannot_be_changed(string includedIn, bool editable, bool deletable)
        {
            var payment = Payment(12);
            payment.IsElectronicallyProcessed = includedIn == "processed";
            var records = Company();
            if (includedIn == "deposit")
            {
                // A bank deposit receipt whose line refers to business event 12 marks payment 12
                // as deposited.
                records.Add(Make<ISAPICashReceiptEvent>(a => { a.IsBankDeposit = true; a.Lines.Add(Make<ICashReceiptEventBankDepositLine>(l => l.BusinessEventId = 12)); }));
            }
            else if (includedIn == "electronic payment")
            {
                records.Add(Make<ISAPICashPaymentEvent>(a => a.Lines.Add(Make<ICashPaymentEventElectronicPaymentLine>(l => l.BusinessEventId = 12))));
            }

            var service = new CashPaymentService();
            var tree = Tree(records);

            // Passing null for the deposit flag makes the service find inclusion from the records.
            Assert.Equal((editable, deletable), (service.EstablishIsFinanciallyEditable(tree, payment, null), service.EstablishIsFinanciallyDeletable(tree, payment)));
        }

        // A deposit flag given by the caller is used without a lookup: in a deposit, not editable.
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void CashPayment_and_GeneralJournal_are_editable_only_when_the_given_flag_says_not_in_a_bank_deposit(bool isIncludedInBankDeposit, bool editable)
        {
            // No deposit or electronic payment records are present, so only the passed flag can
            // make the result false.
            var tree = Tree(Company());

            Assert.Equal((editable, editable), (new CashPaymentService().EstablishIsFinanciallyEditable(tree, Payment(12), isIncludedInBankDeposit),
                new GeneralAccountingService().EstablishIsFinanciallyEditable(tree, GeneralJournal(12), isIncludedInBankDeposit)));
        }

        [Fact]
        public void CashPayment_reversal_negates_a_copy_and_takes_a_client_receipt_number()
        {
            // A client receipt sequence (RV, last 0) is added, and the stored journal 15 belongs
            // to payment 12.
            var payment = Payment(12);
            payment.EventId = "000100";
            var records = Company();
            records.Add(Sequence(23, null, (int)IdentifierSequenceEventType.ClientReceipt, "RV", 0));
            var tree = Tree(records, Journal(15, 12, (Bank, 110m, true), (Expenses, 100m, false), (GstPaid, 10m, false)));
            var service = new CashPaymentService();

            // The reversal is built before it is inserted and is then inserted through the same
            // service.
            var reversal = service.GetReversal(tree, payment);
            service.InsertItem(tree, reversal);

            // The original payment keeps its amount and number, so the reversal is a separate
            // copy.
            Assert.Equal((100m, "000100"), (payment.Amount.Value, payment.EventId));
            // The reversal takes "RV000001", the negated amount and links back to payment 12.
            Assert.Equal(("RV000001", -100m, true, 12, 12), (reversal.EventId, reversal.Amount.Value, reversal.IsReversal, reversal.ReversalBusinessEventId, reversal.ReversedCashPaymentEventId));
            var reversing = Saved<IJournalTransaction>(tree).Single();
            Assert.Equal(new[] { (Bank, 110m, false), (Expenses, 100m, true), (GstPaid, 10m, true) }, Lines(reversing));
            // The reversing journal is grouped under the stored journal 15 and audited as a
            // reversal delete.
            Assert.Equal((15, (int)IBTEntityBase.AuditOperationTypes.ReversalDelete), (reversing.GroupId, reversing.AuditOperationType));
        }

        // ---- Year end and profit split --------------------------------------------------------------

        [Fact]
        public void A_profit_split_of_All_moves_current_and_retained_earnings_onto_the_partners_accounts()
        {
            // Three allocations of 50, 30 and 20 split current earnings into accounts 11–13 and
            // retained earnings into 21–23.
            var records = Company();
            var split = Make<IProfitSplit>(a => { a.CompanyType = ProfitSplitCompanyType.IndexChart; a.FiscalYear = 2026; a.LastFiscalMonth = 6; });
            new[] { 50m, 30m, 20m }.Select((share, i) => Make<IProfitSplitAllocation>(a => { a.LineNumber = i; a.CurrentEarningsAccountRecordId = 11 + i; a.RetainedEarningsAccountRecordId = 21 + i; a.AllocationValue = share; }))
                .ToList().ForEach(split.ProfitSplitAllocations.Add);
            records.Add(split);
            // The splitter changes these balances in place.
            var accounts = new[] { (CurrentEarnings, 1000m), (RetainedEarnings, 500m), (11, 0m), (12, 0m), (13, 0m), (21, 0m), (22, 0m), (23, 0m) }
                .Select(a => Make<IHaveProfitSplit>(b => { b.AccountRecordId = a.Item1; b.CurrentBalance = a.Item2; })).ToList();

            // Apply returns true when the split is applied.
            Assert.True(new ProfitSplitter<IHaveProfitSplit>(Tree(records.ToArray()), accounts, ProfitSplitOptions.All).Apply(null));

            // Current earnings of 1000 split 500/300/200 and retained earnings of 500 split
            // 250/150/100; both sources end at 0.
            Assert.Equal(new[] { (CurrentEarnings, 0m), (RetainedEarnings, 0m), (11, 500m), (12, 300m), (13, 200m), (21, 250m), (22, 150m), (23, 100m) },
                accounts.Select(a => (a.AccountRecordId, a.CurrentBalance)));
        }

        [Fact]
        public void StartNewFinancialYear_closes_the_earnings_and_splits_them_and_RollbackFinancialYear_reverses_them()
        {
            // Equity accounts 7–10 receive the split, and account 15 is other income.
            var records = Company();
            records.AddRange(new[] { 7, 8, 9, 10 }.Select(a => Account(a, AccountType.Equity, true)));
            records.Add(Account(15, AccountType.OtherIncome, true));
            var split = Make<IProfitSplit>(a => { a.Id = 50; a.CompanyType = ProfitSplitCompanyType.IndexChart; a.FiscalYear = 2026; a.LastFiscalMonth = 6; });
            split.ProfitSplitAllocations.Add(Make<IProfitSplitAllocation>(a => { a.LineNumber = 0; a.CurrentEarningsAccountRecordId = 7; a.RetainedEarningsAccountRecordId = 9; a.AllocationValue = 60m; }));
            split.ProfitSplitAllocations.Add(Make<IProfitSplitAllocation>(a => { a.LineNumber = 1; a.CurrentEarningsAccountRecordId = 8; a.RetainedEarningsAccountRecordId = 10; a.AllocationValue = 40m; }));
            records.Add(split);
            // Year activity amounts are 1000 sales, 300 expenses and 200 other income, so earnings
            // are 1000 + 200 − 300 = 900.
            var activity = (IDictionary<int, IAccountRegisterSummaryProjection>)new[] { (Sales, 1000m), (Expenses, 300m), (15, 200m) }
                .ToDictionary(a => a.Item1, a => Make<IAccountRegisterSummaryProjection>(b => b.Amount = a.Item2));
            var start = Tree(records);
            start.SetScopedValue(ScopedValues.AccountSummaryRegister, activity);

            // Month 6 is passed and stays the last fiscal month.
            new StartNewFinancialYearService().StartNewFinancialYear(start, 6);

            var closing = Saved<ISAPIGeneralAccountingEvent>(start);
            Assert.Equal(new[] { ("End of Year Adjustment", "GJ000000", new DateTime(2026, 7, 1)), ("Profit/Loss Distribution", "GJ000000", new DateTime(2026, 7, 1)) },
                closing.Select(a => (a.Memo, a.EventId, a.DateOccurred)));
            // The adjustment moves 900 from current earnings (debit) to retained earnings
            // (credit). The distribution debits retained earnings 900 and credits 540 (60%) to
            // account 9 and 360 (40%) to account 10.
            Assert.Equal(new[] { (CurrentEarnings, 900m, false), (RetainedEarnings, 900m, true), (RetainedEarnings, 900m, false), (9, 540m, true), (10, 360m, true) },
                closing.SelectMany(a => a.Lines).Select(a => (a.AccountId.Value, a.Amount.Value, a.IsCredit)));
            // Sales and expenses are reset by the negatives of their year activity.
            Assert.Equal(new[] { (Sales, -1000m), (Expenses, -300m) }, Ops(start).OfType<AccountBalanceUpdateBusinessOperation>().Where(a => a.AccountId == Sales || a.AccountId == Expenses).Select(a => (a.AccountId, a.Amount)));
            Assert.Equal((2027, 6), Ops(start).OfType<AccountingPropertiesUpdateStartOfFinancialYearBusinessOperation>().Select(a => (a.CurrentFiscalYear, a.LastFiscalMonth)).Single());
            // The split is copied into the new year (an index chart split keeps no allocations).
            Assert.Equal((2027, 6, 0), Saved<IProfitSplit>(start).Select(a => (a.FiscalYear, a.LastFiscalMonth, a.ProfitSplitAllocations.Count)).Single());

            // Ids are given as if the closing events were stored, so the rollback can reference
            // them.
            closing[0].Id = 61;
            closing[1].Id = 62;
            // The year-2026 properties are swapped for 2027, as after the start, and the closing
            // events are added as records.
            var rollback = Tree(records.Where(a => !(a is IAccountingPropertiesValidationProjection)).Append(Properties(2027)).Concat(closing));
            rollback.SetScopedValue(ScopedValues.AllPAndLRegisterSummaryByAccountId, activity);

            new RollbackFinancialYearService().RollbackFinancialYear(rollback);

            var reversals = Saved<ISAPIGeneralAccountingEvent>(rollback);
            // Each reversal has its memo prefixed and points to the event it reverses.
            Assert.Equal(new[] { ("Reversal; End of Year Adjustment", 61), ("Reversal; Profit/Loss Distribution", 62) }, reversals.Select(a => (a.Memo, a.ReversalBusinessEventId.Value)));
            Assert.Equal(new[] { (CurrentEarnings, true), (RetainedEarnings, false) }, reversals[0].Lines.Select(a => (a.AccountId.Value, a.IsCredit)));
            // The rollback restores sales and expenses by their activity amounts, the opposite of
            // the start.
            Assert.Equal(new[] { (Sales, 1000m), (Expenses, 300m) }, Ops(rollback).OfType<AccountBalanceUpdateBusinessOperation>().Where(a => a.AccountId == Sales || a.AccountId == Expenses).Select(a => (a.AccountId, a.Amount)));
            Assert.Equal((2026, 6), Ops(rollback).OfType<AccountingPropertiesUpdateRollbackFinancialYearBusinessOperation>().Select(a => (a.CurrentFiscalYear, a.LastFiscalMonth)).Single());
        }

        // ---- Bank feeds -------------------------------------------------------------------------

        [Fact]
        public void UnapproveTransactionByJournalLineIds_unapproves_the_bank_feed_transaction_of_a_deleted_line()
        {
            var journal = Journal(15, 12, (Bank, 50m, false), (Sales, 50m, true));
            journal.JournalLines[0].Id = 501;
            var other = Journal(16, 13, (Bank, 20m, false));
            other.JournalLines[0].Id = 502;
            ISAPIBankFeedJournalLine Approval(int transactionId, IJournalLine line) => Make<ISAPIBankFeedJournalLine>(a => { a.BankFeedTransactionId = transactionId; a.JournalLine = line; });
            var tree = Tree(Company().Append(Approval(70, journal.JournalLines[0])).Append(Approval(70, other.JournalLines[0])).Append(Approval(71, Line(Bank, 5m, false))));
            tree.SetScopedValue(ScopedValues.BankFeedTransactionProjections, new[] { Make<IBankFeedTransactionProjection>(a => { a.Id = 70; a.Date = September; }) }.AsEnumerable());
            // The creation rule projection with id 12 matches the business event of journal 15,
            // not of journal 16.
            tree.SetScopedValue(ScopedValues.BfCreationRuleProjections, new List<BFCreationRuleProjection> { new BFCreationRuleProjection { Id = 12, BFCreationRuleId = 3 } });

            new BankFeedsService().UnapproveTransactionByJournalLineIds(tree, new[] { 501 });

            Assert.Equal(new[] { 501, 502 }, Ops(tree).OfType<DeleteBankFeedJournalLinesByBankFeedTransactionIdAndJournalLineIdBusinessOperation>().Single().BankFeedJournalLines.Select(a => a.JournalLine.Id));
            var status = Ops(tree).OfType<BankFeedTransactionStatusUpdateBusinessOperation>().Single();
            // The status update lists transaction 70 once per removed line.
            Assert.Equal(new[] { 70, 70 }, status.BankFeedTransactionIds);
            Assert.Equal(FeedTransactionStatus.Unapproved, status.Status);
            var cleared = Ops(tree).OfType<UpdateJournalLineClearedBusinessOperation>().Single();
            Assert.Equal(new[] { 501, 502 }, cleared.JournalLineIds);
            Assert.False(cleared.Cleared);
            // Each detail takes the date of transaction 70. The rule shows as applied only for the
            // line whose business event matches the rule projection.
            Assert.Equal(new[] { (September, true), (September, false) }, Ops(tree).OfType<EmitBankFeedUnapproveEventBusinessOperation>().Single().EmitBankFeedUnapproveEventDetails.Select(a => (a.TransactionDateTime, a.RuleApplied)));
        }

        [Fact]
        public void UnapproveTransactionByJournalLineIds_adds_for_each_line_the_detail_of_its_own_bank_feed_transaction()
        {
            var journal = Journal(15, 12, (Bank, 50m, false), (Bank, 20m, false), (Bank, 5m, false));
            var approvals = journal.JournalLines.Select((line, i) => Make<ISAPIBankFeedJournalLine>(a => { line.Id = 501 + i; a.BankFeedTransactionId = i < 2 ? 90 : 91; a.JournalLine = line; }));
            var tree = Tree(Company().Concat(approvals));
            // Transaction 91 is dated one day after 90.
            tree.SetScopedValue(ScopedValues.BankFeedTransactionProjections, new[] { 90, 91 }.Select(id => Make<IBankFeedTransactionProjection>(a => { a.Id = id; a.Date = September.AddDays(id - 90); })));

            new BankFeedsService().UnapproveTransactionByJournalLineIds(tree, new[] { 501, 503 });

            // There are three details: 501 and 502 share transaction 90, dated 15 September, and
            // 503 uses transaction 91, dated one day later.
            Assert.Equal(new[] { September, September, September.AddDays(1) }, Ops(tree).OfType<EmitBankFeedUnapproveEventBusinessOperation>().Single().EmitBankFeedUnapproveEventDetails.Select(a => a.TransactionDateTime));
        }
    }
}
