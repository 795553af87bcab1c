/*
 * Runs xUnit tests that drive the sale, purchase, inventory, item, job and card services against
 * an in-memory company built from projection records. Each test builds a fresh record list
 * (usually from Company), turns it into a tree with Tree and calls one service method. It then
 * walks the operation tree with Ops to find the business operations that were queued, and asserts
 * their values. Some results are read instead from the tree's pool, item, job and account
 * dictionaries, which the services change in place. Sale, Purchase and Voucher assemble vouchers
 * whose item lines also serve as their inventory lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Core;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// Tests share no mutable state: every helper returns new objects, so each test starts from the
    /// same company however the others changed theirs.
    /// </summary>
    public class TradingInventoryTests
    {
        /// <summary>
        /// Account ids, used both as projection ids and in the expected journal tuples.
        /// CurrentEarnings and Item are both 7, but they never collide because one is an account id
        /// and the other an item id.
        /// </summary>
        private const int Receivables = 1, Payables = 2, Inventory = 3, Sales = 4, CostOfSales = 5, Expenses = 6, CurrentEarnings = 7, RetainedEarnings = 8;
        /// <summary>
        /// Card, job, pool and tax-code ids. Pool 70 is the average-cost pool Company always adds;
        /// the negative-pool test adds its own pool 80.
        /// </summary>
        private const int Item = 7, Pool = 70, Job = 40, ParentJob = 41, Customer = 60, Salesperson = 61, Supplier = 62, Gst = 30;

        /// <summary>
        /// Every voucher and posting is dated here, which is why month 9 and this date's year
        /// appear in the register assertions.
        /// </summary>
        private static readonly DateTime September = new DateTime(2025, 9, 15);

        /// <summary>
        /// The profit-and-loss flag comes from the AccountType order: any type at or after Income
        /// counts. A zero opening balance means balances come only from what the tests post.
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
        /// The validation projection is built and then returned through the base setting interface,
        /// which it must extend for this conversion to compile.
        /// </summary>
        private static IDefaultAccountSettingProjection Setting(DefaultAccountSettingType type, int accountId) =>
            Make<IDefaultAccountSettingValidationProjection>(a => { a.SettingType = type; a.AccountId = accountId; });

        /// <summary>
        /// With LastNumber 100 and format D6, the next number issued is 101, written as the prefix
        /// plus "000101". The sale and purchase tests assert "IV000101" and "PO000101".
        /// </summary>
        private static ISequenceNumberProjection Sequence(int id, IdentifierSequenceEventType type, string prefix) => Make<ISequenceNumberProjection>(a =>
        {
            a.Id = id;
            a.EventType = (int)type;
            a.Prefix = prefix;
            a.FormatSpecifier = "D6";
            a.LastNumber = 100L;
            a.MaxValue = 999999L;
        });

        // Item 7 is stocked: 10 on hand worth 50 (5 each) in pool 70; bought last at 11 with GST,
        // standard cost 4. Job 40 sits under header job 41.
        private static List<object> Company(decimal onHand = 10m, decimal value = 50m, decimal pool = 10m, bool separateSales = false) => new List<object>
        {
            Account(Receivables, AccountType.Asset, false), Account(Payables, AccountType.Liability, true),
            Account(Inventory, AccountType.Asset, false), Account(Sales, AccountType.Income, true),
            Account(CostOfSales, AccountType.CostOfSales, false), Account(Expenses, AccountType.Expense, false),
            Account(CurrentEarnings, AccountType.Equity, true), Account(RetainedEarnings, AccountType.Equity, true),
            Setting(DefaultAccountSettingType.Receivables, Receivables), Setting(DefaultAccountSettingType.Payables, Payables),
            Setting(DefaultAccountSettingType.CurrentEarnings, CurrentEarnings), Setting(DefaultAccountSettingType.RetainedEarnings, RetainedEarnings),
            Make<IAccountingPropertiesValidationProjection>(a =>
            {
                // The conversion date and the financial-year settings are set together so that the
                // September date falls inside the current fiscal year.
                a.ConvertDate = new DateTime(2020, 7, 1);
                a.StartOfFinancialYear = new DateTime(2025, 7, 1);
                a.CurrentFiscalYear = 2026;
                a.LastFiscalMonth = 6;
            }),
            Make<ICompanyPreferencesValidationProjection>(a => a.SeparateSalesIdentifiers = separateSales),
            New<ICompanyPreferencesProjection>(),
            Sequence(20, IdentifierSequenceEventType.Sale, "IV"), Sequence(21, IdentifierSequenceEventType.ServiceSale, "SV"),
            Sequence(22, IdentifierSequenceEventType.MiscSale, "MS"), Sequence(23, IdentifierSequenceEventType.Purchases, "PO"),
            Make<IItemProjection>(a => { a.Id = Item; a.IncomeAccountId = Sales; a.AssetAccountId = Inventory; a.CostOfSalesAccountId = CostOfSales; }),
            Make<IInventoryItemProjection>(a =>
            {
                // Inventory record 700 belongs to item 7. The stock-adding test expects 700 as the
                // InventoryItemId of its update.
                a.Id = 700;
                a.ItemId = Item;
                // Quantity and value together give the on-hand average: by default 50 / 10 = 5.
                // Company(0, 0, 0) empties the stock for the negative-stock tests.
                a.QuantityOnHandForPurchasesAndAdjustments = onHand;
                a.CurrentValueOnHandForPurchasesAndAdjustments = value;
                // The last price 11 includes 10% GST from tax code Gst. Negative stock in an
                // Australia region is expected at 11 / 1.1 = 10, while GetLastCostForItem returns
                // 11 as stored.
                a.LastPurchasedPrice = 11m;
                a.BuyTaxCodeId = Gst;
                // The standard cost of 4 is the fallback when the last price is zero and nothing
                // is held.
                a.StandardCost = 4m;
                // One item per buying and per selling unit, so the expected quantities need no
                // unit conversion.
                a.NumberItemsPerBuyingUnit = 1m;
                a.NumberItemsPerSellingUnit = 1m;
                a.AssetAccountId = Inventory;
                a.CostOfSalesAccountId = CostOfSales;
            }),
            PoolOf(Pool, InventoryPoolType.AverageCost, pool, 5m),
            Make<ITaxCodeProjection>(a => { a.Id = Gst; a.CodeType = TaxCodeType.Goods; a.Rate = 10d; }),
            Make<IJobProjection>(a => { a.Id = Job; a.ParentJobId = ParentJob; }),
            Make<IJobProjection>(a => { a.Id = ParentJob; a.IsHeader = true; }),
        };

        /// <summary>
        /// Every pool is for Item. Its quantity is set apart from the item's on-hand quantity, so
        /// callers such as Company(1m, 5m, 1m) keep the two in step themselves.
        /// </summary>
        private static IInventoryPoolProjection PoolOf(int id, InventoryPoolType type, decimal quantity, decimal cost) => Make<IInventoryPoolProjection>(a =>
        {
            a.Id = id;
            a.ItemId = Item;
            a.PoolType = type;
            a.Quantity = quantity;
            a.ActualCost = cost;
        });

        /// <summary>
        /// The unit amount is amount / units; for example, 4 units for 32 gives 8. With zero units
        /// the whole amount becomes the unit amount, which avoids dividing by zero.
        /// </summary>
        private static TLine ItemLine<TLine>(decimal units, decimal amount, int? jobId = null) where TLine : class, IEventVoucherItemLine => Make<TLine>(a =>
        {
            a.ItemId = Item;
            a.UnitCount = units;
            a.UnitAmount = units == 0 ? amount : amount / units;
            a.Amount.Value = amount;
            a.JobId = jobId;
        });

        // A sale to the customer, or a purchase from the supplier, of the lines (which are also its inventory lines).
        private static ISAPISaleEvent Sale(params ISaleEventLineBase[] lines) => Voucher<ISAPISaleEvent, ISaleEventLineBase>(Customer, lines);

        /// <summary>
        /// Like Sale, but the card is the supplier and the lines are purchase lines.
        /// </summary>
        private static ISAPIPurchaseEvent Purchase(params IPurchaseEventLineBase[] lines) => Voucher<ISAPIPurchaseEvent, IPurchaseEventLineBase>(Supplier, lines);

        /// <summary>
        /// The lines all go into Lines, and only the inventory-based ones also go into
        /// InventoryEventLines. Called with no lines, it gives a zero-amount voucher with empty
        /// lists; the inventory tests use that only as the source voucher.
        /// </summary>
        private static TEvent Voucher<TEvent, TLine>(int cardId, TLine[] lines) where TEvent : class, ISAPIEventVoucher, IEventVoucher<TLine>
        {
            // Only finance lines count toward the total, and an empty set sums to 0. Amounts set
            // on a line after this runs are not reflected, so such callers must reset Amount
            // themselves.
            var amount = lines.OfType<IFinanceLine>().Sum(a => a.Amount.Value);
            var voucher = Make<TEvent>(a =>
            {
                // Each voucher is new, on its card and dated September, with the same summed
                // figure as both its amount and its inclusive amount.
                a.IsNew = true;
                a.CardId = cardId;
                a.DateOccurred = September;
                a.Amount = new AmountValue(amount);
                a.InclusiveAmount = amount;
                a.InventoryEventLines.AddRange(lines.OfType<IInventoryBasedEventLine>());
            });
            lines.ToList().ForEach(voucher.Lines.Add);
            return voucher;
        }

        /// <summary>
        /// Flattens the tree below node depth first, each child before its descendants, leaving out
        /// the root's own item. Assertions on order, such as Job before ParentJob, depend on this
        /// walk.
        /// </summary>
        private static IEnumerable<IBusinessOperation> Ops(Tree<IBusinessOperation> node) =>
            node.Children.SelectMany(a => new[] { a.Item }.Concat(Ops(a)));

        /// <summary>
        /// Single throws unless exactly one journal transaction was saved, so any test using this
        /// also checks that the voucher posted one journal.
        /// </summary>
        private static IJournalTransaction Journal(Tree<IBusinessOperation> tree) =>
            Ops(tree).OfType<SaveAggregateBusinessOperation<IJournalTransaction>>().Single().Instance;

        /// <summary>
        /// Gives account, amount, credit flag and job for each line, in journal line order, for
        /// comparison with tuple arrays.
        /// </summary>
        private static IEnumerable<(int, decimal, bool, int?)> Lines(IJournalTransaction journal) =>
            journal.JournalLines.Select(a => (a.AccountId.Value, a.Amount.Value, a.IsCredit, a.JobId));

        /// <summary>
        /// Gives pool type, quantity and unit amount for each transaction. Quantity is a double, so
        /// expected rows use the d suffix.
        /// </summary>
        private static IEnumerable<(InventoryPoolType, double, decimal)> Transactions(IEnumerable<ISAPIInventoryTransaction> transactions) =>
            transactions.Select(a => (a.TransactionInventoryPool.PoolType, a.Quantity, a.UnitAmount));

        // ---- Sales and purchases ----------------------------------------------------------------

        [Fact]
        public void A_sale_of_an_inventory_item_posts_its_journal_its_cost_of_sales_from_stock_and_the_card_and_job()
        {
            // Two units sold for 30 on Job, so the unit amount is 15.
            var sale = Sale(ItemLine<ISaleEventItemLine>(2m, 30m, Job));
            sale.SalesPersonId = Salesperson;
            var tree = Tree(Company().ToArray());

            // Numbering, journal, stock, item register, card and job updates are all queued by
            // this one insert.
            new SaleEventService().InsertItem(tree, sale);

            // The number comes from sale sequence 20 (last 100), and the account from the
            // Receivables default setting.
            Assert.Equal(("IV000101", Receivables, 1), (sale.EventId, sale.AccountId, sale.OnlinePaymentMethod));
            Assert.Equal(new object[] { true, false }, new[] { sale.Properties[EventPropertyKeys.CanApplySurcharge].Value, sale.Properties[EventPropertyKeys.CanApplyBPay].Value });
            // Two at the average cost of 5 come out of pool 70 and go to cost of sales, on the line's job.
            Assert.Equal(new[] { (Receivables, 30m, false, (int?)null), (Sales, 30m, true, Job), (Inventory, 10m, true, null), (CostOfSales, 10m, false, Job) }, Lines(Journal(tree)));
            // Exactly one inventory transaction: 2 out of pool 70 at the pool's average of 5.
            var taken = Ops(tree).OfType<CreateInventoryTransactionBusinessOperation>().Single().InventoryTransaction;
            Assert.Equal((InventoryTransactionTypes.Sale, Pool, -2d, 5m), (taken.InventoryTransactionType, taken.InventoryPoolId, taken.Quantity, taken.UnitAmount));
            // The pool in the tree itself drops from 10 to 8, so later calls on the same tree see
            // the reduced stock.
            Assert.Equal(8d, tree.GetInventoryPools()[Pool].Quantity);
            // The item's stock falls by 2 units and by 2 × 5 = 10 of value.
            Assert.Equal((Item, -2m, -10m), Ops(tree).OfType<UpdateInventoriedItemBusinessOperation>().Select(a => (a.ItemId, a.UnitCount, a.TotalValue)).Single());
            // Amount is the 30 sale price and HistoryBalance the 10 cost.
            Assert.Equal((Item, 2025, 9, 2m, 30m, 10m), Ops(tree).OfType<ItemRegisterSaleEventUpdateBusinessOperation>().Select(a => (a.ItemId, a.Year, a.Month, a.UnitCount, a.Amount, a.HistoryBalance)).Single());
            // The customer's register and balance, the salesperson's activity.
            Assert.Equal(new[] { (Customer, 9, 30m), (Salesperson, 9, 30m) }, Ops(tree).OfType<CardRegisterUpdateActivityBusinessOperation>().Select(a => (a.CardId, a.Month, a.Amount)));
            // The amount without tax and freight equals the full 30 because the line carries no
            // tax transaction.
            Assert.Equal((Customer, 30m, 30m, (DateTime?)September), Ops(tree).OfType<CardBalanceAndHistoryUpdateBusinessOperation>().Select(a => (a.CardId, a.TransactionAmount, a.TransactionAmountWithoutTaxAndFreight, a.TransactionDate)).Single());
            // The job and its parent take the income and the cost.
            Assert.Equal(new[] { (Job, 30m), (ParentJob, 30m) }, Ops(tree).OfType<JobRegisterUpdateIncomeBusinessOperation>().Select(a => (a.JobId, a.YearToDateAmount)));
            // The 10 cost of sales goes to the job and to its header parent, in that order.
            Assert.Equal(new[] { (Job, 10m), (ParentJob, 10m) }, Ops(tree).OfType<JobRegisterUpdateCostBusinessOperation>().Select(a => (a.JobId, a.YearToDateAmount)));
        }

        [Fact]
        public void A_purchase_of_an_inventory_item_posts_its_journal_and_adds_a_pool_at_its_cost_to_the_average()
        {
            // Four units for 32, so the unit amount is 8.
            var purchase = Purchase(ItemLine<IPurchaseEventItemLine>(4m, 32m));
            var tree = Tree(Company().ToArray());

            new PurchaseEventService().InsertItem(tree, purchase);

            // Numbered from purchases sequence 23, and posted to the Payables default account.
            Assert.Equal(("PO000101", Payables), (purchase.EventId, purchase.AccountId));
            Assert.NotNull(purchase.LifecycleUID);
            // Only payables and inventory lines appear; the line has no tax transaction, so no tax
            // is posted.
            Assert.Equal(new[] { (Payables, 32m, true, (int?)null), (Inventory, 32m, false, null) }, Lines(Journal(tree)));
            var bought = Ops(tree).OfType<CreateInventoryTransactionBusinessOperation>().Single().InventoryTransaction;
            // The purchase becomes one average-cost transaction of 4 at 8; pool 70 is not drawn
            // on.
            Assert.Equal(new[] { (InventoryPoolType.AverageCost, 4d, 8m) }, Transactions(new[] { bought }));
            Assert.Equal(8m, bought.TransactionInventoryPool.ActualCost);
            // 10 at 5 and 4 at 8: 14 worth 82.
            Assert.Equal(82m / 14m, new ItemService().GetOnHandAverageCostForPurchasesAndAdjustments(tree, Item));
            // With no tax on the line, the last purchased price is the plain unit amount, 32 / 4 =
            // 8.
            Assert.Equal((Item, 8m), Ops(tree).OfType<PurchaseItemUpdateLastPurchasedPriceBusinessOperation>().Select(a => (a.ItemId, a.LastPurchasedPrice)).Single());
            // SystemAdjustment is zero because there is no negative pool to settle. Compare the 9
            // in the negative-stock purchase test.
            Assert.Equal((Item, 4m, 32m, 0m), Ops(tree).OfType<ItemRegisterPurchaseEventUpdateBusinessOperation>().Select(a => (a.ItemId, a.UnitCount, a.Amount, a.SystemAdjustment)).Single());
            // Only the supplier's card shows activity, for the full 32.
            Assert.Equal((Supplier, 32m), Ops(tree).OfType<CardRegisterUpdateActivityBusinessOperation>().Select(a => (a.CardId, a.Amount)).Single());
        }

        /// <summary>
        /// Rows: without separate identifiers all sales use IV (sequence 20). With them, a
        /// financial line uses SV (21) and a miscellaneous line MS (22). An entered IV000250 is
        /// kept, and sequence 20 moves to 250.
        /// </summary>
        [Theory]
        [InlineData(false, false, null, "IV000101", 20)]
        [InlineData(true, false, null, "SV000101", 21)]
        [InlineData(true, true, null, "MS000101", 22)]
        [InlineData(false, false, "IV000250", "IV000250", 20)]
        public void A_sale_is_numbered_from_its_sequence_or_moves_it_to_a_number_entered(bool separateSales, bool miscellaneous, string entered, string expected, int sequence)
        {
            // The single line is a financial or a miscellaneous line on Sales; neither is an item
            // line.
            var sale = Sale(miscellaneous ? (ISaleEventLineBase)Make<ISaleEventMiscellaneousLine>(a => a.AccountId = Sales) : Make<ISaleEventFinancialLine>(a => a.AccountId = Sales));
            // The line amount is set after Voucher has summed a zero total.
            sale.Lines.OfType<IFinanceLine>().Single().Amount.Value = 20m;
            // The next line brings the voucher amount back in step with the line.
            sale.Amount = new AmountValue(20m);
            // Null leaves the number to the service's sequence; an entered number is kept as
            // given.
            sale.EventId = entered;
            var tree = Tree(Company(separateSales: separateSales).ToArray());

            new SaleEventService().InsertItem(tree, sale);

            Assert.Equal(expected, sale.EventId);
            var moved = Ops(tree).OfType<SequenceNumberChangedBusinessOperation>().Single().SequenceNumber;
            // Substring(2) drops the two-letter prefix, so "IV000250" gives 250 and "SV000101"
            // gives 101, the LastNumber the moved sequence must hold.
            Assert.Equal((sequence, long.Parse(expected.Substring(2))), (moved.Id, moved.LastNumber));
        }

        [Fact]
        public void A_carded_voucher_with_nothing_to_post_closes_without_a_journal()
        {
            // One freight line whose amount is never set, so the voucher carries nothing to post.
            var sale = Sale(Make<ISaleEventFreightLine>(a => a.AccountId = Sales));
            var tree = Tree(Company().ToArray());

            new SaleEventService().InsertItem(tree, sale);

            // The voucher is closed on its own date even though no journal is saved, and its card
            // balance is still updated once.
            Assert.Equal(September, sale.DateClosed);
            Assert.Empty(Ops(tree).OfType<SaveAggregateBusinessOperation<IJournalTransaction>>());
            Assert.Single(Ops(tree).OfType<CardBalanceAndHistoryUpdateBusinessOperation>());
        }

        [Fact]
        public void Vouchers_the_services_cannot_record_are_refused()
        {
            // A one-unit sale of an item that, in the noAccounts company, has no income, asset or
            // cost-of-sales account.
            var itemNotSold = Sale(ItemLine<ISaleEventItemLine>(1m, 10m));
            var noAccounts = Company();
            // RemoveAll changes only this test's list, because Company returns a new list on every
            // call.
            noAccounts.RemoveAll(a => a is IItemProjection);
            noAccounts.Add(Make<IItemProjection>(a => a.Id = Item));
            var historical = Purchase(ItemLine<IPurchaseEventItemLine>(1m, 10m));
            // Historical purchases are expected to raise NotImplementedException rather than post.
            historical.IsHistorical = true;

            // Only part of the message is checked, so wording around it may change.
            Assert.Contains("not marked for buying or selling", Assert.Throws<ArgumentException>(() => new SaleEventService().InsertItem(Tree(noAccounts.ToArray()), itemNotSold)).Message);
            Assert.Throws<NotImplementedException>(() => new PurchaseEventService().InsertItem(Tree(Company().ToArray()), historical));
        }

        [Fact]
        public void An_overpaid_sale_registers_no_days_to_pay_against_its_card()
        {
            // Paid 20 against a first-loaded 15, and marked overpaid.
            var sale = Sale(ItemLine<ISaleEventItemLine>(1m, 15m));
            sale.IsOverpaid = true;
            sale.FirstLoadedInclusiveAmount = 15m;
            sale.PaidToDate = 20m;
            var tree = Tree(Company().ToArray());

            new SaleEventService().InsertItem(tree, sale);

            // Contains is used rather than Single, because the insert may queue other card balance
            // operations beside this one, which carries one transaction and zero days to pay.
            Assert.Contains(Ops(tree).OfType<CardBalanceAndHistoryUpdateBusinessOperation>(), a => (a.CardId, a.NumberOfTransactions, a.DaysToPay) == (Customer, 1, 0));
        }

        /// <summary>
        /// Two units per row. In the first, (90 + 9) / 2 = 49.5, and dividing by 1 − 10% gives 49.5
        /// / 0.9 = 55. The other rows fall back to 90 / 2 = 45.
        /// </summary>
        [Theory]
        [InlineData(90, 9, 10, 55)]
        [InlineData(90, 9, 100, 45)]
        [InlineData(90, null, 10, 45)]
        public void The_tax_inclusive_unit_price_of_an_item_line_is_worked_back_from_its_amount_tax_and_discount(decimal amount, int? tax, decimal discount, decimal expected)
        {
            var line = ItemLine<ISaleEventItemLine>(2m, amount);
            line.PercentDiscount = discount;
            // A null tax transaction is the no-tax row.
            line.TaxTransaction = tax == null ? null : Make<ITaxTransaction>(a => a.EffectiveTaxAmount.Value = tax.Value);

            new SaleEventService().InsertItem(Tree(Company().ToArray()), Sale(line));

            // With no tax or a 100% discount the plain unit price is taken.
            Assert.Equal(expected, line.UnitAmountInclusive);
        }

        [Theory]
        [InlineData(ComplianceRegion.Australia, 11)]
        [InlineData(ComplianceRegion.Vatix, 10)]
        public void A_purchase_records_the_items_last_price_with_tax_except_in_a_vatix_region(ComplianceRegion region, decimal expected)
        {
            // Two units for 20 with 2 of tax. Australia expects (20 + 2) / 2 = 11, and Vatix 20 /
            // 2 = 10.
            var line = ItemLine<IPurchaseEventItemLine>(2m, 20m);
            line.TaxTransaction = Make<ITaxTransaction>(a => a.EffectiveTaxAmount.Value = 2m);
            var records = Company();
            // The region is added as one more record beside the projections, and Tree takes it
            // with them.
            records.Add(region);
            var tree = Tree(records.ToArray());

            new PurchaseEventService().InsertItem(tree, Purchase(line));

            Assert.Equal(expected, Ops(tree).OfType<PurchaseItemUpdateLastPurchasedPriceBusinessOperation>().Single().LastPurchasedPrice);
        }

        // ---- Inventory --------------------------------------------------------------------------

        [Theory]
        [InlineData(2, new[] { InventoryPoolType.AverageCost }, new[] { -2d }, new[] { 5d })]
        [InlineData(12, new[] { InventoryPoolType.AverageCost, InventoryPoolType.Negative }, new[] { -10d, -2d }, new[] { 5d, 10d })]
        [InlineData(-2, new[] { InventoryPoolType.AverageCost }, new[] { 2d }, new[] { 5d })]
        public void Selling_draws_stock_from_average_cost_pools_then_goes_negative_and_a_return_opens_a_pool(int quantity,
            InventoryPoolType[] pools, double[] quantities, double[] unitAmounts)
        {
            // Rows: selling 2 takes them from pool 70 at 5. Selling 12 drains all 10 there, then
            // puts 2 into a negative pool at 10. Returning 2 (quantity −2) adds 2 back at 5 to an
            // average-cost pool.
            var tree = Tree(Company().ToArray());

            // The inventory service is called directly, with an empty voucher, no earlier
            // transactions, the stock and cost-of-sales accounts and the quantity.
            var sold = new InventoryTransactionService().CreateSellItemTransaction(tree, Sale(), new ISAPIInventoryTransaction[0], September, Item, 0, Inventory, CostOfSales, quantity).ToList();

            // Stock sold beyond what is held is costed at the last purchase price without its GST.
            Assert.Equal(pools.Zip(quantities, unitAmounts.Select(a => (decimal)a)).Select(a => (a.First, a.Second, a.Third)), Transactions(sold));
            // The returned transactions are exactly those queued as create operations, in the same
            // order.
            Assert.Equal(sold, Ops(tree).OfType<CreateInventoryTransactionBusinessOperation>().Select(a => a.InventoryTransaction));
            // Every transaction is a credit entry, including the return.
            Assert.All(sold, a => Assert.Equal(InventoryEntryType.Credit, a.EntryType));
        }

        [Fact]
        public void A_return_of_an_item_with_none_on_hand_opens_a_pool_at_its_last_cost()
        {
            var records = Company(0m, 0m, 0m);
            ((dynamic)records.OfType<IInventoryItemProjection>().Single()).LastPurchasedPrice = 11m;

            // With nothing on hand, a return of one opens a pool at the stored last price of 11,
            // with GST left in. Negative stock is costed at 10 instead.
            var returned = new InventoryTransactionService().CreateSellItemTransaction(Tree(records.ToArray()), Sale(), new ISAPIInventoryTransaction[0], September, Item, 0, Inventory, CostOfSales, -1m);

            Assert.Equal(new[] { (InventoryPoolType.AverageCost, 1d, 11m) }, Transactions(returned));
        }

        [Fact]
        public void Selling_a_pool_in_fractions_that_add_up_to_it_closes_the_pool()
        {
            // One unit worth 5 and a pool of one.
            var tree = Tree(Company(1m, 5m, 1m).ToArray());

            // One unit sold as 0.7 and then 0.3 leaves nothing: the pool closes at exactly zero.
            foreach (var quantity in new[] { 0.7m, 0.3m })
            {
                // Both sales run on the same tree, so the second sees the 0.3 left by the first.
                new InventoryTransactionService().CreateSellItemTransaction(tree, Sale(), new ISAPIInventoryTransaction[0], September, Item, 0, Inventory, CostOfSales, quantity);
            }

            // The pool quantity is a double, and 1 − 0.7 − 0.3 in binary floating point is not
            // exactly zero. The test expects the service to reach exactly zero and mark the pool
            // closed.
            Assert.Equal((0d, true), (tree.GetInventoryPools()[Pool].Quantity, tree.GetInventoryPools()[Pool].IsClosed));
        }

        [Theory]
        [InlineData(0, 4, ComplianceRegion.Australia, 4)]
        [InlineData(11, 4, ComplianceRegion.Australia, 10)]
        [InlineData(11, 4, ComplianceRegion.India, 11)]
        public void Negative_stock_is_costed_at_the_last_price_without_tax_or_else_the_standard_cost(decimal lastPrice, decimal standardCost, ComplianceRegion region, decimal expected)
        {
            // Rows: a zero last price falls back to the standard cost 4. In Australia, 11 becomes
            // 11 / 1.1 = 10. In India, 11 is kept.
            var records = Company(0m, 0m, 0m);
            var item = records.OfType<IInventoryItemProjection>().Single();
            ((dynamic)item).LastPurchasedPrice = lastPrice;
            ((dynamic)item).StandardCost = standardCost;
            records.Add(region);

            // With no stock at all, the whole unit goes into a single negative-inventory
            // transaction.
            var sold = new InventoryTransactionService().CreateSellItemTransaction(Tree(records.ToArray()), Sale(), new ISAPIInventoryTransaction[0], September, Item, 0, Inventory, CostOfSales, 1m).Single();

            Assert.Equal((InventoryPoolType.NegativeInventory, -1d, expected), (sold.TransactionInventoryPool.PoolType, sold.Quantity, sold.UnitAmount));
        }

        [Fact]
        public void A_purchase_settles_stock_sold_before_it_was_bought_and_books_the_cost_difference()
        {
            // Three were sold at 5 with none held; four now come in at 8.
            var records = Company(0m, 0m, 0m);
            // A negative pool 80 records three units sold at 5 while none were held.
            records.Add(PoolOf(80, InventoryPoolType.Negative, -3m, 5m));
            var tree = Tree(records.ToArray());

            // Four units bought at 8.
            new PurchaseEventService().InsertItem(tree, Purchase(ItemLine<IPurchaseEventItemLine>(4m, 32m)));

            // Expected: the purchase as a credit of 4 at 8 in a new pool, and a cost-of-sales
            // adjustment on pool 80 of 3 × (5 − 8) = −9 with no quantity.
            var transactions = Ops(tree).OfType<CreateInventoryTransactionBusinessOperation>().Select(a => a.InventoryTransaction).ToList();
            Assert.Equal(new[] { (InventoryEntryType.Credit, 0, 4d, 8m), (InventoryEntryType.CogsSystemAdjustment, 80, 0d, -9m) },
                transactions.Select(a => (a.EntryType, a.InventoryPoolId, a.Quantity, a.UnitAmount)));
            // The 9 the three cost more than they were sold at goes to cost of sales.
            Assert.Equal(new[] { (Payables, 32m, true, (int?)null), (Inventory, 23m, false, null), (CostOfSales, 9m, false, null) }, Lines(Journal(tree)));
            // Inventory takes only 32 − 9 = 23, since the 9 goes to cost of sales; the item
            // register records the 9 as its system adjustment.
            Assert.Equal(9m, Ops(tree).OfType<ItemRegisterPurchaseEventUpdateBusinessOperation>().Single().SystemAdjustment);
            // The known-cost pool keeps one; the negative pool is closed.
            Assert.Equal((InventoryPoolType.KnownCost, 1d), (transactions[0].TransactionInventoryPool.PoolType, transactions[0].TransactionInventoryPool.Quantity));
            // Pool 80 is back to zero and closed in the tree.
            Assert.Equal((0d, true), (tree.GetInventoryPools()[80].Quantity, tree.GetInventoryPools()[80].IsClosed));
        }

        [Fact]
        public void An_items_last_cost_and_on_hand_quantity()
        {
            var tree = Tree(Company().ToArray());
            var items = new ItemService();

            // The last cost is the stored 11, on hand is 10, and the average is 50 / 10 = 5.
            Assert.Equal((11m, 10m, 5m), (items.GetLastCostForItem(tree, Item), items.GetOnHandQuantityForPurchasesAndAdjustments(tree, Item), items.GetOnHandAverageCostForPurchasesAndAdjustments(tree, Item)));
            // An item with no inventory record, such as 99, gives zeros rather than an exception.
            Assert.Equal((0m, 0m), (items.GetLastCostForItem(tree, 99), items.GetOnHandQuantityForPurchasesAndAdjustments(tree, 99)));
        }

        [Theory]
        [InlineData(11, 10, 5)]
        [InlineData(11, 0, 11)]
        [InlineData(0, 0, 4)]
        public void The_cost_of_an_item_is_its_average_while_held_else_its_last_or_standard_cost(decimal lastPrice, decimal onHand, decimal expected)
        {
            // The value is set to onHand × 5, so any held stock averages 5. Rows: held gives 5,
            // none held gives the last price 11, and none with no last price gives the standard
            // cost 4.
            var records = Company(onHand, onHand * 5m);
            ((dynamic)records.OfType<IInventoryItemProjection>().Single()).LastPurchasedPrice = lastPrice;

            Assert.Equal(expected, new InventoryPoolService().GetAverageOrLastKnownCostForItem(Tree(records.ToArray()), Item));
        }

        [Theory]
        [InlineData(3, 1.3333, 3, 4)]
        [InlineData(0, 4.5, 0, 4.5)]
        public void Stock_added_to_an_item_is_valued_to_the_cent_and_a_zero_count_as_one_unit(decimal units, decimal unitCost, decimal addedUnits, decimal addedValue)
        {
            var tree = Tree(Company().ToArray());

            // Adds units at unitCost to item 7's outstanding stock.
            new ItemService().UpdateAverageCostForOutstandingPurchasesAndAdjustments(tree, Item, units, unitCost);

            // Rows: 3 × 1.3333 = 3.9999 is rounded to the cent, 4.00. Zero units are valued as one
            // unit, adding 4.5 of value and no units.
            Assert.Equal((700, Item, addedUnits, addedValue), Ops(tree).OfType<UpdateInventoriedItemBusinessOperation>().Select(a => (a.InventoryItemId, a.ItemId, a.UnitCount, a.TotalValue)).Single());
            var item = tree.GetInventoryItems()[Item];
            // The tree's inventory record is updated in place: 10 + 3 units and 50 + 4 of value in
            // the first row.
            Assert.Equal((10m + addedUnits, 50m + addedValue), (item.QuantityOnHandForPurchasesAndAdjustments, item.CurrentValueOnHandForPurchasesAndAdjustments));
        }

        // ---- Jobs -------------------------------------------------------------------------------

        [Fact]
        public void Posting_to_a_job_posts_to_its_register_totals_and_balance_and_to_each_parent_job()
        {
            var tree = Tree(Company().ToArray());

            // Posts 100 of Expenses to Job 40 on the September date, with the last argument false.
            // The next test passes true and expects the amount in the opening balance instead.
            new JobFinancialService().AddToCaches(tree, tree.GetJobs()[Job], tree.GetAccounts()[Expenses], September, 100m, false);

            // The expense register is updated for the job and then for its header parent, each
            // with the same 100.
            Assert.Equal(new[] { (Job, Expenses, 2025, 9, 100m), (ParentJob, Expenses, 2025, 9, 100m) },
                Ops(tree).OfType<JobRegisterUpdateExpenseBusinessOperation>().Select(a => (a.JobId, a.AccountId, a.Year, a.Month, a.YearToDateAmount)));
            Assert.Equal(new[] { Job, ParentJob }, Ops(tree).OfType<JobCacheUpdateExpenseBusinessOperation>().Select(a => a.JobId));
            // Both the job and its parent get a balance update of 100.
            Assert.Equal(new[] { (Job, 100m), (ParentJob, 100m) }, Ops(tree).OfType<JobBalanceUpdateBusinessOperation>().Select(a => (a.JobId, a.Amount)));
        }

        [Theory]
        [InlineData(AccountType.CostOfSales, false, typeof(JobRegisterUpdateCostBusinessOperation), 1)]
        [InlineData(AccountType.OtherIncome, false, typeof(JobRegisterUpdateIncomeBusinessOperation), 0)]
        [InlineData(AccountType.Asset, false, null, 1)]
        [InlineData(AccountType.Income, true, typeof(JobRegisterUpdateIncomeBusinessOperation), 0)]
        public void What_a_job_posting_updates_depends_on_the_account_type_and_the_job(AccountType type, bool header, Type register, int balances)
        {
            // This tree holds only account 90 and job 1, which has no parent, so each row's
            // operations come from that job alone.
            var tree = Tree(Account(90, type, false), Make<IJobProjection>(a => { a.Id = 1; a.IsHeader = header; }));

            // With the last argument true, the amount is expected in the opening balance rather
            // than the year to date.
            new JobFinancialService().AddToCaches(tree, tree.GetJobs()[1], tree.GetAccounts()[90], September, 100m, true);

            // A closing-period amount goes to the opening balance. Cost of sales is one type under
            // both of its names; a header job keeps no balance.
            Assert.Equal(register == null ? new Type[0] : new[] { register }, Ops(tree).Select(a => a.GetType()).Where(a => a.Name.StartsWith("JobRegister")));
            // Every income or cost cache update carries 0 year to date and 100 opening balance;
            // with no such operations, All passes trivially.
            Assert.All(Ops(tree).OfType<JobCacheUpdateIncomeBusinessOperation>().Select(a => (a.YearToDateAmount, a.OpeningBalanceAmount)).Concat(
                Ops(tree).OfType<JobCacheUpdateCostBusinessOperation>().Select(a => (a.YearToDateAmount, a.OpeningBalanceAmount))), a => Assert.Equal((0m, 100m), a));
            // Rows: cost of sales and asset get one balance update; other income and income on a
            // header job get none.
            Assert.Equal(balances, Ops(tree).OfType<JobBalanceUpdateBusinessOperation>().Count());
        }

        // ---- Cards ------------------------------------------------------------------------------

        [Fact]
        public void A_cards_balance_and_history_take_each_transaction_and_a_foreign_one_also_its_currency()
        {
            // An empty tree is enough, since the card service needs no records here.
            var tree = Tree();
            var cards = new CardBalanceAndHistoryService();

            // Three calls: no currency, currency 3 with a foreign amount of 55, and currency 3
            // with no foreign amount. Only the second is expected to add a foreign-currency
            // operation.
            cards.UpdateCardBalance(tree, Customer, null, null, September, 110m, 100m);
            cards.UpdateCardBalance(tree, Customer, 3, 55m, September, 110m, 100m);
            cards.UpdateCardBalance(tree, Customer, 3, null, September, 110m, 100m);

            // Each call adds one balance and history operation of 110, whatever its currency.
            Assert.Equal(new[] { 110m, 110m, 110m }, Ops(tree).OfType<CardBalanceAndHistoryUpdateBusinessOperation>().Select(a => a.TransactionAmount));
            Assert.Equal((Customer, 3, 55m, 110m), Ops(tree).OfType<CardBalanceForeignUpdateBusinessOperation>().Select(a => (a.CardId, a.ForeignCurrencyId, a.TransactionAmountForeign, a.TransactionAmount)).Single());
        }

        [Theory]
        [InlineData(ClosedVoucherUpdateType.Register, 1, 30)]
        [InlineData(ClosedVoucherUpdateType.Clear, 1, 30)]
        [InlineData(ClosedVoucherUpdateType.Decrement, -1, -30)]
        public void A_closed_voucher_adds_or_takes_back_its_days_to_pay(ClosedVoucherUpdateType update, int transactions, int days)
        {
            // Rows: Register and Clear each add one transaction and 30 days. Decrement takes back
            // one transaction and 30 days.
            var tree = Tree();

            new CardBalanceAndHistoryService().UpdateAverageDaysToPay(tree, Customer, 30, update);

            // No money moves, so the amount is 0 and the date null; only the transaction count and
            // days to pay change.
            Assert.Equal((Customer, 0m, (DateTime?)null, transactions, days), Ops(tree).OfType<CardBalanceAndHistoryUpdateBusinessOperation>().Select(a => (a.CardId, a.TransactionAmount, a.TransactionDate, a.NumberOfTransactions, a.DaysToPay)).Single());
        }
    }
}
