/*
 * Closes the current financial year and opens the next by adding business operations to the
 * context tree rather than writing data directly. StartNewFinancialYear first works out the new
 * year's first day and the net profit-and-loss total for the closing year. It then posts an "End
 * of Year Adjustment" that moves that total from current earnings to retained earnings, and queues
 * balance updates that reverse every profit-and-loss account. Last, it records the new fiscal
 * year-end and creates the next profit split. For a non-individual profit split, a second
 * "Profit/Loss Distribution" event with the same id and date passes the total on to each
 * allocation's retained earnings account.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SystemServices
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using API.Services;
    using BusinessOperations;
    using CommonLedger;
    using Dynamic;
    using Huxley.API.Entities.ProfitSplit;
    using Huxley.API;
    using Huxley.API.Core;
    using Huxley.API.Entities;
    using Huxley.API.Enums;
    using Huxley.API.Extensions;
    using Huxley.API.Operations;
    using Huxley.API.Projections;
    using Huxley.Services.API;
    using Huxley.Services.API.Entities;
    using Huxley.Services.API.Events;
    using Huxley.Utilities;
    using Huxley.Utilities.Core;
    using QueryRepository.Utilities;

    /// <summary>
    /// Create the financial year adjustment event for the current year
    /// and start the new financial year 
    /// </summary>
    public class StartNewFinancialYearService : IBusinessObjectService
    {
        /// <summary>
        /// Insert financial year adjustment and revert P&amp;L account balance
        /// Update accounting property to reflect new financial year
        /// </summary>
        /// <param name="context"></param>
        /// <param name="lastMonth"></param>
        /// <returns></returns>
        public Tree<IBusinessOperation> StartNewFinancialYear(Tree<IBusinessOperation> context, int lastMonth)
        {
            var accountingProperties = context.GetAccountingProperties();
            var conversionYear = accountingProperties.ConvertDate.Date;
            var startOfFinancialYear = accountingProperties.StartOfFinancialYear;
            // This must run before the two assignments below overwrite CurrentFiscalYear and
            // LastFiscalMonth, because it reads both of them to place the new year.
            var newFirstDayFinancialYear = NewFirstDayFinancialYear(accountingProperties, lastMonth);
            var profitSplit = context.GetCurrentProfitSplit();
            // The total is taken over non-header profit-and-loss accounts and signed by account
            // type. It becomes the amount of both adjustment lines.
            var currentYearCyeTotal = this.GetCurrentYearActivityTotal(context, conversionYear, startOfFinancialYear);

            context = PostEndOfYearAdjustment(context, newFirstDayFinancialYear, currentYearCyeTotal, profitSplit);
            context = UpdatePAndLAccountCurrentBalances(context, conversionYear, startOfFinancialYear);

            // The year-end is one day before the next start. For example, a first day of 1 July in
            // year Y gives 30 June of Y+1, so the fiscal year is Y+1 and the last month is 6.
            var currentFiscalEndMonth = newFirstDayFinancialYear.AddYears(1).AddDays(-1);
            // The change to the start of the financial year is queued as a child operation,
            // stamped with today's date from DateUtility.TodayForServices.
            context.AddChild(new AccountingPropertiesUpdateStartOfFinancialYearBusinessOperation(currentFiscalEndMonth.Year, currentFiscalEndMonth.Month, DateUtility.TodayForServices.Invoke()));

            // The projection read at the top is also changed directly, so it matches the values
            // queued in the operation above.
            accountingProperties.CurrentFiscalYear = currentFiscalEndMonth.Year;
            accountingProperties.LastFiscalMonth = currentFiscalEndMonth.Month;

            context = InsertNewProfitSplit(context, currentFiscalEndMonth.Year, currentFiscalEndMonth.Month);

            return context;
        }

        /// <summary>
        /// Hands the new fiscal year and last month to ProfitSplitService, which builds the next
        /// year's split from the current one and returns the updated context.
        /// </summary>
        private Tree<IBusinessOperation> InsertNewProfitSplit(Tree<IBusinessOperation> context, int newFiscalYear, int newLastMonth)
        {
            var service = new ProfitSplitService();
            return service.CreateProfitSplitForNewFinancialYearFromCurrent(context, newFiscalYear, newLastMonth);
        }

        /// <summary>
        /// Places a year ending in newLastMonth and returns its first day. If the stored last month
        /// is earlier than newLastMonth, the current fiscal year is kept; otherwise the next one is
        /// used. Example: year Y ending in month 6 with newLastMonth 6 gives 1 June of Y+1 minus 11
        /// months, which is 1 July of Y. A newLastMonth outside 1 to 12 makes the DateTime
        /// constructor throw.
        /// </summary>
        public static DateTime NewFirstDayFinancialYear(IAccountingPropertiesProjection accountingProperties, int newLastMonth)
        {
            var currentFiscalYear = accountingProperties.CurrentFiscalYear;
            return
                    new DateTime(
                        accountingProperties.LastFiscalMonth < newLastMonth ? currentFiscalYear
                                                                                : currentFiscalYear + 1, newLastMonth, 1)
                .AddMonths(-11);
        }

        /// <summary>
        /// Insert an event to adjust/revert all balance from P&amp;L accounts. Capital | Current Earnings   --> Debit 
        ///                                                                      Retained Earnigns  --> Credit
        /// Must non null context.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="newFirstDayFinancialYear">Use to record event</param>
        /// <param name="currentYearCyeTotal"></param>
        /// <param name="profitSplit"></param>
        /// <param name="asOfDate"></param>
        /// <returns></returns>
        public Tree<IBusinessOperation> PostEndOfYearAdjustment(Tree<IBusinessOperation> context, DateTime newFirstDayFinancialYear, decimal currentYearCyeTotal, IProfitSplit profitSplit, DateTime? asOfDate = null)
        {
            #region Default Accounts

            // Both default account settings must exist and carry an AccountId. A missing key, a
            // null setting or an empty id each throws HuxleyDataException with ItemNotFound before
            // anything is posted.
            var defaultAccountSettings = context.GetDefaultAccountSettings();

            if (!defaultAccountSettings.ContainsKey(DefaultAccountSettingType.CurrentEarnings))
                throw new HuxleyDataException(ExceptionCodes.ItemNotFound, "Current Earnings account id not found");

            var currentEarningsSetting = defaultAccountSettings[DefaultAccountSettingType.CurrentEarnings];

            if (currentEarningsSetting == null || !currentEarningsSetting.AccountId.HasValue)
                throw new HuxleyDataException(ExceptionCodes.ItemNotFound, "Current Earnings account id not found");

            if (!defaultAccountSettings.ContainsKey(DefaultAccountSettingType.RetainedEarnings))
                throw new HuxleyDataException(ExceptionCodes.ItemNotFound, "Retained Earnings account id not found");

            var retainedEarningsSetting = defaultAccountSettings[DefaultAccountSettingType.RetainedEarnings];
            if (retainedEarningsSetting == null || !retainedEarningsSetting.AccountId.HasValue)
                throw new HuxleyDataException(ExceptionCodes.ItemNotFound, "Retained Earnings account id not found");

            var currentEarningAccountId = currentEarningsSetting.AccountId.Value;
            var retainedEarningAccountId = retainedEarningsSetting.AccountId.Value;

            #endregion

            // The id is the sequence prefix joined to zero formatted with the sequence's format
            // specifier. For example, prefix "GE" with format "0000" gives "GE0000".
            var id = GetAdjustmentEventId(context);
            var gae = JalviBexDynamicType<ISAPIGeneralAccountingEvent>.NewInstance();
            ((dynamic)gae).IsNew = true;
            gae.EventId = id;
            // The event is dated on the first day of the new year, so it falls outside the year it
            // closes.
            gae.DateOccurred = newFirstDayFinancialYear;
            gae.Memo = "End of Year Adjustment";
            gae.IsSystem = true;
            gae.IsFinanciallyEditable = false;
            gae.IsFinanciallyDeletable = false;

            var l1 = JalviBexDynamicType<ISAPIGeneralAccountingEventLine>.NewInstance();
            ((dynamic)l1).IsNew = true;
            l1.AccountId = currentEarningAccountId;
            l1.Amount.Value = currentYearCyeTotal;
            l1.IsCredit = false;
            l1.LineNumber = 0;

            gae.Lines.Add(l1);

            var l2 = JalviBexDynamicType<ISAPIGeneralAccountingEventLine>.NewInstance();
            ((dynamic)l2).IsNew = true;
            l2.AccountId = retainedEarningAccountId;
            l2.Amount.Value = currentYearCyeTotal;
            l2.IsCredit = true;
            l2.LineNumber = 1;

            gae.Lines.Add(l2);

            var service = new GeneralAccountingService();
            context = service.InsertItem(context, gae);

            // The distribution is skipped when there is no profit split or when the company type
            // is Individual.
            if (profitSplit != null && profitSplit.CompanyType != ProfitSplitCompanyType.Individual)
            {
                var pgae = CreatedAdjusmentForProfitSplit(context, profitSplit, retainedEarningAccountId, currentYearCyeTotal, asOfDate);

                // The date and id are set here, overriding anything the builder left, so both
                // events share the adjustment's id and date.
                pgae.DateOccurred = newFirstDayFinancialYear;
                pgae.EventId = id;

                service.InsertItem(context, pgae);
            }
            return context;
        }

        /// <summary>
        /// Builds the distribution event. Its first line debits retained earnings by the full
        /// amount, and each qualifying allocation then gets a credit line, numbered 1, 2 and so on
        /// through seq.
        /// </summary>
        private ISAPIGeneralAccountingEvent CreatedAdjusmentForProfitSplit(Tree<IBusinessOperation> context, IProfitSplit profitSplit, int retainedEarningsAccountId, decimal amount, DateTime? asOfDate = null)
        {
            var gae = JalviBexDynamicType<ISAPIGeneralAccountingEvent>.NewInstance();

            ((dynamic)gae).IsNew = true;
            gae.Memo = "Profit/Loss Distribution";
            gae.IsSystem = true;
            gae.IsFinanciallyEditable = false;
            gae.IsFinanciallyDeletable = false;

            int seq = 0;

            var l1 = JalviBexDynamicType<ISAPIGeneralAccountingEventLine>.NewInstance();

            ((dynamic)l1).IsNew = true;
            l1.AccountId = retainedEarningsAccountId;
            l1.Amount.Value = amount;
            l1.IsCredit = false;
            l1.LineNumber = seq++;

            gae.Lines.Add(l1);

            // Allocations without both a current earnings and a retained earnings record id are
            // dropped. They get no line and play no part in the split.
            var allocations = profitSplit.ProfitSplitAllocations.Where(a => a.CurrentEarningsAccountRecordId.HasValue && a.RetainedEarningsAccountRecordId.HasValue).ToList();
            var accounts = GetCurrentEarningAccountsWithProfitSplitApplied(context, allocations, amount, asOfDate);

            foreach (var allocation in allocations)
            {
                // The share is found by matching the allocation's current earnings record id
                // against the split accounts. If two allocations share that id, both read the
                // first matching account's balance.
                var balance = accounts.First(a => a.AccountRecordId == allocation.CurrentEarningsAccountRecordId).CurrentBalance;

                var l = JalviBexDynamicType<ISAPIGeneralAccountingEventLine>.NewInstance();

                ((dynamic)l).IsNew = true;
                l.AccountId = allocation.RetainedEarningsAccountRecordId;
                l.Amount.Value = balance;
                l.IsCredit = true;
                l.LineNumber = seq++;

                gae.Lines.Add(l);
            }

            return gae;
        }

        /// <summary>
        /// Makes one dynamic IHaveProfitSplit per allocation, keyed by its current earnings record
        /// id. ProfitSplitter applies the amount to them, and the same objects are returned so the
        /// caller can read each CurrentBalance.
        /// </summary>
        private static IList<IHaveProfitSplit> GetCurrentEarningAccountsWithProfitSplitApplied(Tree<IBusinessOperation> context, IEnumerable<IProfitSplitAllocation> allocations, decimal amount, DateTime? asOfDate = null)
        {
            var accounts = allocations.Select(a =>
            {
                var account = JalviBexDynamicType<IHaveProfitSplit>.NewInstance();
                ((dynamic)account).AccountRecordId = a.CurrentEarningsAccountRecordId.GetValueOrDefault();
                return account;
            }).ToList();
            var profitSplitter = new ProfitSplitter<IHaveProfitSplit>(context, accounts, ProfitSplitOptions.None);
            // asOfDate is passed through unchanged from PostEndOfYearAdjustment; a null value is
            // forwarded as null.
            profitSplitter.Apply(amount, asOfDate);
            return accounts;
        }

        private string GetAdjustmentEventId(Tree<IBusinessOperation> context)
        {
            var service = new IdentifierSequenceService();
            var model = service.GetItemByEventType(context, IdentifierSequenceEventType.GeneralAccountingEvent);
            return $"{model.Prefix}{0.ToString(model.FormatSpecifier)}";
        }

        /// <summary>
        /// Income, other income and revenue add to the profit, while cost of sales and expenses
        /// subtract from it. Other account types are ignored. For example, income 1000, other
        /// income 200 and expense 300 give 900.
        /// Header accounts are excluded so that amounts are not counted twice.
        /// </summary>
        private decimal GetCurrentYearActivityTotal(Tree<IBusinessOperation> context, DateTime conversionYear, DateTime startOfFinancialYear)
        {
            // Headers are excluded here but not in UpdatePAndLAccountCurrentBalances, which
            // reverses every profit-and-loss account.
            var accounts = from a in context.GetAccounts().Values
                           where a.IsProfitAndLossAccount && !a.IsHeader
                           select a;

            var registerSummaries = context.GetScopedValue<ScopedValues, IDictionary<int, IAccountRegisterSummaryProjection>>(ScopedValues.AccountSummaryRegister, true);
            var total = 0m;

            foreach (var account in accounts)
            {
                var partialOpeningBalance = GetPartialOpeningBalanceFromClosingYear(account, conversionYear, startOfFinancialYear);

                var partialAmount = 0m;
                // An account with no register summary contributes only its opening-balance part.
                // For example, an income account with opening balance 100 and register amount 400
                // adds 500 when the conversion date is in the current year.
                if (registerSummaries.TryGetValue(account.Id, out IAccountRegisterSummaryProjection summary))
                {
                    partialAmount = summary.Amount;
                }

                switch (account.AccountType)
                {
                    case AccountType.Revenue:
                    case AccountType.Income:
                    case AccountType.OtherIncome:
                        total += partialOpeningBalance + partialAmount;
                        break;
                    case AccountType.CostOfSales:
                    case AccountType.Expense:
                    case AccountType.OtherExpense:
                        total -= partialOpeningBalance + partialAmount;
                        break;
                }
            }

            return total;
        }

        /// <summary>
        /// Returns the account's opening balance when the conversion date is on or after the start
        /// of the financial year, and zero otherwise.
        /// </summary>
        private decimal GetPartialOpeningBalanceFromClosingYear(IAccountProjection account, DateTime conversionYear, DateTime startOfFinancialYear)
        {
            var partialOpeningBalance = 0m;

            // Only needed if we are in Current Year
            if (conversionYear >= startOfFinancialYear)
            {
                partialOpeningBalance = account.OpeningBalance.Value;
            }

            return partialOpeningBalance;
        }

        private Tree<IBusinessOperation> UpdatePAndLAccountCurrentBalances(Tree<IBusinessOperation> context, DateTime conversionYear, DateTime startOfFinancialYear)
        {
            // Every profit-and-loss account, header or not, is reset by its own amount, whatever
            // its type. The sign-by-type rule applies only to the computed total.
            var accounts = from a in context.GetAccounts().Values
                           where a.IsProfitAndLossAccount
                           select a;

            var registerSummaries = context.GetScopedValue<ScopedValues, IDictionary<int, IAccountRegisterSummaryProjection>>(ScopedValues.AccountSummaryRegister, true);

            foreach (var account in accounts)
            {
                var partialOpeningBalance = GetPartialOpeningBalanceFromClosingYear(account, conversionYear, startOfFinancialYear);

                if (registerSummaries.TryGetValue(account.Id, out IAccountRegisterSummaryProjection summary))
                {
                    partialOpeningBalance += summary.Amount;
                }

                // Accounts whose combined amount is zero get no operation. For example, an expense
                // with an opening part of 0 and a register amount of 300 gets an update of -300.
                if (partialOpeningBalance != 0)
                {
                    context.AddChild(new AccountBalanceUpdateBusinessOperation(account.Id, -partialOpeningBalance));
                }

            }

            return context;
        }
    }
}
