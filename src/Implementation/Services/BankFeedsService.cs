/*
 * When journal lines are deleted, this code finds the bank feed journal lines that link them to
 * bank feed transactions and queues child operations on the context tree. Those operations remove
 * the links, set the transactions to Unapproved, mark the journal lines as not cleared, and then
 * emit unapprove events. Its data comes from the context: all bank feed journal lines, plus the
 * scoped transaction projections and creation rule projections. The children are added in this
 * fixed sequence, and the event step runs last.
 */
using Logger = VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.API.Projections;
    using VALNEVIK.Huxley.API.Services.BankFeeds;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Utilities.Core;
    using VALNEVIK.JalviBex.BusinessLayer.API.Services;
    using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.QueryRepository.Repository.Purchases;
    using VALNEVIK.JalviBex.QueryRepository.Utilities;

    /// <summary>
    /// The bank feeds service.
    /// </summary>
    public class BankFeedsService : IBankFeedsService
    {
        /// <summary>
        /// One static logger is shared by every instance, and only the event step writes to it.
        /// </summary>
        private static readonly Logger.ILogger _logger = Logger.LogManager.GetCurrentClassLogger(null);

        /// <summary>
        /// Unapproves a transaction that was approved for a journal line and is now being deleted.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="deletedJournalLineIds">
        /// The journal line Ids of lines being deleted.
        /// </param>
        public void UnapproveTransactionByJournalLineIds(Tree<IBusinessOperation> context, int[] deletedJournalLineIds)
        {
            // Loaded once from the context and used for both filters below.
            IEnumerable<ISAPIBankFeedJournalLine> bankFeedJournalLines = context.GetAllBankFeedJournalLinesAndRelatedTables();

            // Find bank feed journal lines associated with those journal lines
            IEnumerable<ISAPIBankFeedJournalLine> bankFeedJournalLinesToUnApprove =
                bankFeedJournalLines.Where(x => deletedJournalLineIds.Contains(x.JournalLine.Id));

            // When no deleted journal line has a bank feed link, nothing is queued.
            if (bankFeedJournalLinesToUnApprove.Any())
            {
                // Get the ids of the associated bank feed transactions
                int[] bankFeedTransactionIds =
                    bankFeedJournalLinesToUnApprove.Select(bfl => bfl.BankFeedTransactionId).ToArray();

                // Find all the associated bank feed transactions - we need all the others in this function for 
                // updating the transaction status
                IEnumerable<ISAPIBankFeedJournalLine> bankFeedJournalLinesAssociatedWithBankFeedTransactions =
                    bankFeedJournalLines.Where(
                        x => bankFeedTransactionIds.Contains(x.BankFeedTransactionId));

                this.UnApproveBankFeedTransaction(context, bankFeedJournalLinesAssociatedWithBankFeedTransactions);
            }
        }

        /// <summary>
        /// Callers may pass the transaction projections in. When isForDeleteImports is true, the
        /// creation-rule lookup is skipped, so every event reports RuleApplied as false.
        /// </summary>
        private void UnApproveBankFeedTransaction(
            Tree<IBusinessOperation> context,
            IEnumerable<ISAPIBankFeedJournalLine> bankFeedJournalLines,
            IEnumerable<IBankFeedTransactionProjection> bankFeedTransactionsPreUnapprove = null,
            bool isForDeleteImports = false)
        {
            // Materialised once so that the several Selects below do not re-run the caller's
            // deferred Where.
            List<ISAPIBankFeedJournalLine> bankFeedJournalLinePreUnapprove = bankFeedJournalLines.ToList();
            // An empty input queues no operations and no events.
            if (bankFeedJournalLinePreUnapprove.Count < 1)
            {
                return;
            }

            if (bankFeedTransactionsPreUnapprove == null)
            {
                // The Where is deferred, so the filter runs only when the event step enumerates
                // it. It keeps only the projections whose Id matches a transaction id on these
                // lines.
                bankFeedTransactionsPreUnapprove = context.GetScopedValue<ScopedValues, IEnumerable<IBankFeedTransactionProjection>>(ScopedValues.BankFeedTransactionProjections, true).Where(
                    x => bankFeedJournalLinePreUnapprove.Select(a => a.BankFeedTransactionId).ToArray().Contains(x.Id));
            }

            context.AddChild(
                new DeleteBankFeedJournalLinesByBankFeedTransactionIdAndJournalLineIdBusinessOperation(
                    bankFeedJournalLinePreUnapprove));

            // A transaction with several lines appears here once per line.
            context.AddChild(
                new BankFeedTransactionStatusUpdateBusinessOperation(
                    bankFeedJournalLinePreUnapprove.Select(
                            a => a.BankFeedTransactionId)
                        .ToArray(),
                    FeedTransactionStatus.Unapproved));

            context.AddChild(
                        new UpdateJournalLineClearedBusinessOperation(
                            false,
                            bankFeedJournalLinePreUnapprove.Select(
                                    a => a.JournalLine.Id)
                                .ToArray()));
            // The projections were read before any child operation was queued, so their values
            // describe the transactions before the unapprove.
            this.EmitBankFeedUnapproveEvents(context, bankFeedJournalLinePreUnapprove, bankFeedTransactionsPreUnapprove, isForDeleteImports);
        }
        
        /// <summary>
        /// Builds one event detail for each journal line, from the transaction that line belongs
        /// to. A null input skips everything with only an information log.
        /// </summary>
        private void EmitBankFeedUnapproveEvents(
            Tree<IBusinessOperation> context,
            IEnumerable<ISAPIBankFeedJournalLine> bankFeedJournalLines,
            IEnumerable<IBankFeedTransactionProjection> bankFeedTransactions, bool isForDeleteImports = false)
        {
            // This value is used only in log messages.
            string companyFile = context.GetExecutionContext().Licence.DataFileGuid.ToString();
            // From UnApproveBankFeedTransaction neither argument can be null, because the lines
            // arrive as a list and the projections are always assigned.
            if (bankFeedJournalLines == null)
            {
                _logger.Information("BankfeedJournalLines is empty. Skipping unapprove event for company file " + companyFile + ".");
            }
            else if (bankFeedTransactions == null)
            {
                _logger.Information("BankFeedTransactions is empty. Skipping unapprove event for company file " + companyFile + ".");
            }
            else
            {
                // Details are gathered across all lines so that a single event operation carries
                // them all.
                var emitBankFeedUnapproveEventDetails = new List<EmitBankFeedUnapproveEventDetails>();
                // Copied to a list because the inner filter runs once per journal line.
                var bankFeedTransactionsList = bankFeedTransactions.ToList();

                foreach (var bankFeedJournalLine in bankFeedJournalLines)
                {
                    // A failure on one line is logged, and the remaining lines still produce their
                    // details.
                    try
                    {
                        int? businessEventId = this.GetBusinessEventId(context, bankFeedJournalLine);
                        
                        if (!businessEventId.HasValue)
                        {
                            // A line with no business event adds no detail but does not stop the
                            // loop.
                            _logger.Information("businessEvent is not available for bankFeedJournalLine " + bankFeedJournalLine.JournalLine?.Id + ".");
                            continue;
                        }

                        bool ruleApplied = false;
                        if (!isForDeleteImports)
                        {
                            // This is true only when a creation-rule projection whose Id equals
                            // the business event id yields a rule id.
                            ruleApplied = this.GetRuleAppliedFromBusinessEvent(context, businessEventId.Value) != null;
                        }

                        // Only the transaction that line belongs to is added for each line.
                        foreach (var bankFeedTransactionProjection in bankFeedTransactionsList.Where(a => a.Id == bankFeedJournalLine.BankFeedTransactionId))
                        {
                            // Each detail records the date of the transaction and whether a rule
                            // was applied.
                            var transactionDateTime = bankFeedTransactionProjection.Date;

                            emitBankFeedUnapproveEventDetails.Add(
                                new EmitBankFeedUnapproveEventDetails { TransactionDateTime = transactionDateTime, RuleApplied = ruleApplied });
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.ErrorException($"Error occurred trying to emit unapprove event for companyfile {companyFile} and line {bankFeedJournalLine.JournalLine?.Id}.", ex);
                    }
                }

                // When no line produced a detail, no event operation is queued.
                if (emitBankFeedUnapproveEventDetails.Any())
                {
                    context.AddChild(
                        new EmitBankFeedUnapproveEventBusinessOperation(emitBankFeedUnapproveEventDetails));
                }
            }
        }

        private int? GetRuleAppliedFromBusinessEvent(Tree<IBusinessOperation> context, int businessEventId)
        {
            // An empty list is passed as the third argument. With no matching Id, FirstOrDefault
            // gives null and so does the result.
            return context.GetScopedValue(ScopedValues.BfCreationRuleProjections, false, new List<BFCreationRuleProjection>())
                .Where(a => a.Id == businessEventId).FirstOrDefault()?.BFCreationRuleId;
        }

        /// <summary>
        /// Walks from the line to its journal line's parent to get the business event id. When the
        /// journal line is absent, it borrows another line of the same transaction that has one. It
        /// returns null when no such line exists or the parent is missing.
        /// </summary>
        private int? GetBusinessEventId(Tree<IBusinessOperation> context, ISAPIBankFeedJournalLine bankFeedJournalLine)
        {
            // Problem scenario: bankFeedJournalLine.JournalLine.JournalParent.BusinessEventId
            if (bankFeedJournalLine.JournalLine == null)
            {
                // ConvertFileOperation scenario: BFlineJournal is null, so attempt to fetch from context
                int bankFeedTransactionId = bankFeedJournalLine.BankFeedTransactionId;
                // For example, if transaction 5 has two bank feed lines and only the second has a
                // journal line, the second is used. If neither has one, the result is null.
                bankFeedJournalLine = context.GetAllBankFeedJournalLinesAndRelatedTables().Where(x => x.JournalLine != null && x.BankFeedTransactionId == bankFeedTransactionId).FirstOrDefault();
            }
            // The lookup above can return null, and this check covers that case.
            if (bankFeedJournalLine == null || bankFeedJournalLine.JournalLine == null || bankFeedJournalLine.JournalLine.JournalParent == null)
            {
                // Attempt to fetch from context resulted in nothing
                return null;
            }

            // Normal scenario; everything is good
            return bankFeedJournalLine.JournalLine.JournalParent.BusinessEventId;
        }
    }
}
