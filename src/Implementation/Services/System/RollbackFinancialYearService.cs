/*
 * Rolls the books back one financial year by adding operations to the tree. It reverses the latest
 * end-of-year adjustment and profit/loss distribution transactions. It then queues balance updates
 * for profit-and-loss accounts and finally updates the accounting properties to the end of the
 * restored year. The steps take effect when the caller executes the tree, in the order they were
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.API;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SystemServices
{
    public class RollbackFinancialYearService : IBusinessObjectService
    {
        public Tree<IBusinessOperation> RollbackFinancialYear(Tree<IBusinessOperation> context)
        {
            var accountingProperties = context.GetAccountingProperties();
            var conversionYear = accountingProperties.ConvertDate.Date;
            // The start of the restored year is worked out before any reversal is queued.
            var startOfFinancialYear = GetFirstDayOfPreviousFinancialYear(context, accountingProperties);
            context = ReverseEndOfYearAdjustment(context);

            context = UpdatePAndLAccountCurrentBalances(context, conversionYear, startOfFinancialYear);

            // For example, a start of 1 Jul 2022 gives an end of 30 Jun 2023, so year 2023 and
            // month 6 are passed along with today's date.
            var endOfFinancialYear = startOfFinancialYear.AddYears(1).AddDays(-1);
            context.AddChild(new AccountingPropertiesUpdateRollbackFinancialYearBusinessOperation(endOfFinancialYear.Year, endOfFinancialYear.Month, DateUtility.TodayForServices()));

            return context;
        }

        public static DateTime GetFirstDayOfPreviousFinancialYear(Tree<IBusinessOperation> context, IAccountingPropertiesProjection accountingProperties)
        {
            // Falls back to one year before the current financial-year start when the tree holds
            // no previous Sanfy date.
            return context.GetPreviousSanfyDate() ?? accountingProperties.StartOfFinancialYear.AddYears(-1);
        }

        private Tree<IBusinessOperation> ReverseEndOfYearAdjustment(Tree<IBusinessOperation> context)
        {
            // Ordering by Id means LastOrDefault below picks the highest-Id transaction with each
            // memo.
            var sanfyTransactions = context.GetSanfySystemTransactions().OrderBy(a => a.Id);
            // Memos are matched exactly. If there is no match the result is null, and ReverseEvent
            // then queues nothing.
            var eoyAdjustment = sanfyTransactions.Where(t => t.Memo == "End of Year Adjustment").LastOrDefault();

            var profitLossEvent = sanfyTransactions.Where(t => t.Memo == "Profit/Loss Distribution").LastOrDefault();

            var generalAccountingService = new GeneralAccountingService();

            ReverseEvent(context, generalAccountingService, eoyAdjustment);
            ReverseEvent(context, generalAccountingService, profitLossEvent);

            return context;
        }

        private void ReverseEvent(Tree<IBusinessOperation> context, GeneralAccountingService service, ISAPIGeneralAccountingEvent eventToReverse)
        {
            if (eventToReverse != null)
            {
                // The reversal keeps the original EventId, gets a prefixed memo and is locked
                // against financial edits and deletion.
                var reverseEvent = service.GetReversal(context, eventToReverse);
                reverseEvent.EventId = eventToReverse.EventId;
                reverseEvent.Memo = "Reversal; " + eventToReverse.Memo;
                reverseEvent.IsFinanciallyEditable = false;
                reverseEvent.IsFinanciallyDeletable = false;

                service.InsertItem(context, reverseEvent);
            }
        }

        private decimal GetPartialOpeningBalanceFromClosingYear(IAccountProjection account, DateTime conversionYear,
            DateTime startOfFinancialYear)
        {
            decimal partialOpeningBalanceFromClosingYear = 0;
            // The opening balance counts only if the conversion date falls on or after the
            // restored year's start. For example, conversion on 1 Sep 2022 with a start of 1 Jul
            // 2022 includes it, while 1 Mar 2022 gives 0.
            if (conversionYear >= startOfFinancialYear)
                partialOpeningBalanceFromClosingYear = account.OpeningBalance.Value;

            return partialOpeningBalanceFromClosingYear;
        }

        private Tree<IBusinessOperation> UpdatePAndLAccountCurrentBalances(Tree<IBusinessOperation> context,
            DateTime conversionYear, DateTime startOfFinancialYear)
        {
            var accounts = context.GetAccounts().Values.Where(a => a.IsProfitAndLossAccount);

            // Register summaries for profit-and-loss accounts, keyed by account Id.
            var summaries = context.GetScopedValue<ScopedValues, IDictionary<int, IAccountRegisterSummaryProjection>>(ScopedValues.AllPAndLRegisterSummaryByAccountId, true);

            foreach (var account in accounts)
            {
                var partialOpeningBalanceFromClosingYear = GetPartialOpeningBalanceFromClosingYear(account, conversionYear, startOfFinancialYear);

                IAccountRegisterSummaryProjection summary;
                // Accounts without a summary keep only the opening part.
                if (summaries.TryGetValue(account.Id, out summary))
                {
                    partialOpeningBalanceFromClosingYear += summary.Amount;
                }

                // A zero total queues nothing. For example, an opening balance of 100 plus a
                // summary of -40 queues an update of 60.
                if (partialOpeningBalanceFromClosingYear != 0)
                    context.AddChild(new AccountBalanceUpdateBusinessOperation(account.Id, partialOpeningBalanceFromClosingYear));
            }

            return context;
        }
    }
}
