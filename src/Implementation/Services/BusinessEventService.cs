/*
 * Keeps journal transactions in step with business events by hooking the insert, update and delete
 * steps of the base object service. On insert, the abstract CreateJournalTransaction builds a
 * transaction, which is audited and posted; the event's financial editable and deletable flags are
 * then set and its lines renumbered. On update, the old transactions are read first and then
 * deleted, and a new one is posted that inherits reconciliation status and bank-feed approval from
 * the deleted lines. On delete, bank-feed approval is removed from the event's journal lines, its
 * transactions are deleted and removal of record suggestion dismissals is queued. Collaborating
 * journal services are created lazily and cached per service instance, and subclasses supply the
 * journal content and the flag rules through the abstract members and line helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.API.Exceptions;
using VALNEVIK.JalviBex.API.SelectionCriteria;
using VALNEVIK.JalviBex.API.TaxTransactions;
using VALNEVIK.JalviBex.BusinessLayer.API;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Validation.Rules;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Implementation.Validation.Rules;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities.Core;
using ExceptionCodes = VALNEVIK.Huxley.API.ExceptionCodes;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Summary description for BusinessEventService.
    /// </summary>
    public abstract class BusinessEventService<TIEvent> : BusinessObjectService<TIEvent>,
                                                              IEventService<TIEvent>
        where TIEvent : class, IBusinessEventBase, IFinanciallyChangeableEvent
    {
        /// <summary>
        /// Backing fields for the lazily created helper properties below; each is created on first
        /// access and then reused for the life of this service instance.
        /// </summary>
        private IJournalReconcilationHelper _journalReconcilationHelper;
        private IJournalService _journalService;
        private JournalTransactionService _journalTransactionService;

        #region Missing abstract method implementations

        /// <summary>
        /// Derives if the given business event is financially editable.
        /// </summary>
        /// <param name="context">The context in which the Tree Node which will contain the Operation will run.</param>
        /// <param name="accountingEvent">The business event.</param>
        /// <param name="isIncludedInBankDeposit">Marks as to whether the event is included in a bank
        /// deposit or not</param>
        public abstract bool EstablishIsFinanciallyEditable(Tree<IBusinessOperation> context, TIEvent accountingEvent,
                                                            bool? isIncludedInBankDeposit);

        /// <summary>
        /// Determines whether the given accountingEvent is financially deletable
        /// </summary>
        /// <param name="accountingEvent">The businessEvent that is being queried</param>
        /// <returns>True if the business event is financially deletable</returns>
        public abstract bool EstablishIsFinanciallyDeletable(Tree<IBusinessOperation> context, TIEvent accountingEvent);

        /// <summary>
        /// Create the Journal Transaction for the specified business event
        /// </summary>        
        protected abstract IJournalTransaction CreateJournalTransaction(Tree<IBusinessOperation> context, TIEvent accountingEvent);

        #endregion

        /// <summary>
        /// Gets a new instance or JournalService.
        /// </summary>
        protected IJournalService JournalServiceInstance
        {
            // Despite the summary, the null-coalescing assignment creates the service only on the
            // first read and returns that same instance afterwards.
            get { return _journalService ?? (_journalService = new JournalService()); }
        }

        private JournalTransactionService JournalTransactionService
        {
            get { return _journalTransactionService ?? (_journalTransactionService = new JournalTransactionService()); }
        }

        /// <summary>
        /// Gets a new instance of JournalReconcilationHelper.
        /// </summary>
        private IJournalReconcilationHelper JournalReconciliationHelper
        {
            get { return _journalReconcilationHelper ?? (_journalReconcilationHelper = new JournalReconcilationHelper()); }
        }

        /// <summary>
        /// Sealed so that subclasses extend insert behaviour through OnInsertEvent rather than by
        /// overriding the base hook.
        /// </summary>
        protected sealed override void OnInsertItem(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            this.OnInsertEvent(context, accountingEvent);
        }

        /// <summary>
        /// The original event is not forwarded; OnUpdateEvent finds the previous journal
        /// transactions by event id instead.
        /// </summary>
        protected sealed override void OnUpdateItem(Tree<IBusinessOperation> context, TIEvent accountingEvent,
                                                    TIEvent accountingEventOriginal)
        {
            this.OnUpdateEvent(context, accountingEvent);
        }

        /// <summary>
        /// Passing null as the deleted transactions marks this as a first posting, so no
        /// reconciliation status is copied, the audit is a creation or reversal, and no bank-feed
        /// approval transfer is attempted.
        /// </summary>
        protected virtual void OnInsertEvent(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            // Transaction creation
            this.CreateAndPostJournalTransaction(context, accountingEvent, null);
            // Is edit set
            accountingEvent.IsFinanciallyEditable = this.EstablishIsFinanciallyEditable(context, accountingEvent, null);
            // Is delete set                                      
            accountingEvent.IsFinanciallyDeletable = this.EstablishIsFinanciallyDeletable(context, accountingEvent);

            // For a reversal, approval is cleared from the journal lines of the event being
            // reversed, not from those of this new event.
            if (accountingEvent.IsReversal)
            {
                this.DeleteBankFeedApprovedStatusWhenReversing(context, accountingEvent);
            }

            this.ProcessLineCollection(accountingEvent);
        }

        #region On Update Event

        /// <summary>
        /// The old transactions are materialized with ToList before
        /// DeleteJournalTransactionsForEvent runs, so the list still holds them after deletion for
        /// the reconciliation copy, the edit audit and the approval transfer; reordering these
        /// steps would lose that data.
        /// </summary>
        protected virtual void OnUpdateEvent(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            // get Journal transaction for deletion
            IList<IJournalTransaction> journalTransactions =
                    this.JournalServiceInstance.GetTransactionsByEvent(context, accountingEvent.Id).ToList();

            // Delete first
            this.DeleteJournalTransactionsForEvent(context, accountingEvent, true);

            // Transaction creation
            this.CreateAndPostJournalTransaction(context, accountingEvent, journalTransactions);

            // The flags are recomputed only after the replacement transaction is posted, so they
            // reflect the new journal state.
            accountingEvent.IsFinanciallyEditable = this.EstablishIsFinanciallyEditable(context, accountingEvent, null);
            // Is delete set                                      
            accountingEvent.IsFinanciallyDeletable = this.EstablishIsFinanciallyDeletable(context, accountingEvent);

            this.ProcessLineCollection(accountingEvent);
        }

        #endregion

        /// <summary>
        /// Sealed for the same reason as the insert and update hooks; delete logic belongs in
        /// OnDeleteEvent.
        /// </summary>
        protected sealed override void OnBeforeItemDelete(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            this.OnDeleteEvent(context, accountingEvent);
        }

        #region On Delete Event

        protected virtual void OnDeleteEvent(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            // Must run before the journal transactions are deleted, because it finds the lines to
            // unapprove by querying the event's transactions; after deletion that query would
            // return nothing.
            this.DeleteBankFeedApprovedStatusWhenDeleting(context, accountingEvent);
            // False marks this as a non-system delete, unlike the update path, which passes true.
            this.DeleteJournalTransactionsForEvent(context, accountingEvent, false);
            this.DeleteRecordSuggestionDismissalsWhenDeleting(context, accountingEvent);
         }

        private void DeleteRecordSuggestionDismissalsWhenDeleting(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            // An unsaved event (id zero or below) cannot have stored dismissals, so nothing is
            // queued.
            if (accountingEvent == null || accountingEvent.Id <= 0)
                return;

            // Queued as a child operation on the context tree instead of being executed here.
            context.AddChild(
                new DeleteBankFeedRecordSuggestionDismissalByBusinessEventIdsBusinessOperation(new int[] {accountingEvent.Id }));
        }

        #endregion

        #region Delete source transaction records

        private void DeleteBankFeedApprovedStatusWhenDeleting(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            this.DeleteBankFeedApprovedStatus(context, accountingEvent.Id);
        }

        private void DeleteBankFeedApprovedStatusWhenReversing(Tree<IBusinessOperation> context, TIEvent accountingEvent)
        {
            if (accountingEvent == null)
                return;

            if (!accountingEvent.IsReversal)
                return;

            // Uses the reversed event's id, so reversing event 42 unapproves the bank-feed matches
            // on event 42's journal lines.
            this.DeleteBankFeedApprovedStatus(context, accountingEvent.ReversalBusinessEventId.Value);
        }

        private void DeleteBankFeedApprovedStatus(Tree<IBusinessOperation> context, int eventId)
        {
            // Flattens the lines of every transaction for the event into distinct ids; for
            // example, transactions with lines {5, 6} and {7} give [5, 6, 7].
            var journalLineIds = (from transaction in this.JournalServiceInstance.GetTransactionsByEvent(context, eventId)
                                  from jl in transaction.JournalLines
                                  select jl.Id).Distinct().ToArray();

            // An event without journal lines leads to no bank-feed call.
            if (!journalLineIds.Any())
                return;

            var service = new BankFeedsService();
            service.UnapproveTransactionByJournalLineIds(context, journalLineIds);

        }

        /// <summary>
        /// The isSystemDelete value is passed unchanged to each DeleteTransaction call: the update
        /// path passes true and the delete path passes false.
        /// </summary>
        protected void DeleteJournalTransactionsForEvent(Tree<IBusinessOperation> context, TIEvent accountingEvent, bool isSystemDelete)
        {
            IEnumerable<IJournalTransaction> journalTransactions = this.JournalServiceInstance.GetTransactionsByEvent(context, accountingEvent.Id);
            foreach (IJournalTransaction journalTransaction in journalTransactions)
            {
                this.JournalServiceInstance.DeleteTransaction(context, journalTransaction, isSystemDelete);
            }
        }

        #endregion

        /// <summary>
        /// A null deletedTransactions list means a first posting; a non-null list means a
        /// re-posting during update, which enables the reconciliation copy and the approval
        /// transfer.
        /// </summary>
        protected void CreateAndPostJournalTransaction(Tree<IBusinessOperation> context, TIEvent accountingEvent,
                                                       IList<IJournalTransaction> deletedTransactions)
        {
            IJournalTransaction journalTransaction = this.CreateJournalTransaction(context, accountingEvent);
            // Links the transaction back to its event before auditing and insertion.
            journalTransaction.BusinessEvent = accountingEvent;

            // The reconciliation status is copied onto the new transaction before it is inserted,
            // so the insert carries that status with it.
            if (deletedTransactions != null)
                this.JournalReconciliationHelper.CopyReconcilationStatus(context, this.JournalTransactionService,
                                                                         deletedTransactions, new[] { journalTransaction });

            // The audit is recorded before the insert and gets the same deletedTransactions value,
            // which selects the kind of audit.
            this.OnInsertAuditJournalTransaction(context, accountingEvent, journalTransaction, deletedTransactions);

            Tree<IBusinessOperation> operationsTree = this.JournalServiceInstance.InsertTransaction(context,
                                                                                                    journalTransaction,
                                                                                                    true);

            if (deletedTransactions != null)
            {
                // The tree returned by InsertTransaction, not the caller's context, is passed as
                // the context for the approval transfer.
                TransferJournalLinesBankFeedApprovedStatus(operationsTree,
                    deletedTransactions, journalTransaction);
            }
        }

        #region Financial State

        /// <summary>
        /// Check entity for having IsFinanciallyEditable equal true
        /// </summary>
        public virtual bool IsFinanciallyEditable(TIEvent accountingEvent)
        {
            // A null event yields false instead of throwing.
            if (accountingEvent == null)
                return false;

            var item = accountingEvent;
            if (item.Equals(null))
                return false;

            // Returns the flag stored on the entity; it does not re-run
            // EstablishIsFinanciallyEditable.
            return item.IsFinanciallyEditable;
        }

        /// <summary>
        /// Check entity for having IsFinanciallyDeletable equal true
        /// </summary>
        public virtual bool IsFinanciallyDeletable(TIEvent accountingEvent)
        {
            if (accountingEvent == null)
                return false;

            var item = accountingEvent;
            if (item.Equals(null))
                return false;

            // Like IsFinanciallyEditable, this reads the stored flag without recomputing it.
            return item.IsFinanciallyDeletable;
        }

        #endregion

        /// <summary>
        /// Chooses the audit kind: a reversal being posted for the first time is audited against
        /// the first transaction of the reversed event, a new event gets a creation audit with no
        /// predecessor, and any other case is audited as an edit against the first deleted
        /// transaction.
        /// </summary>
        protected void OnInsertAuditJournalTransaction(Tree<IBusinessOperation> context, TIEvent accountingEvent,
                                                       IJournalTransaction journalTransaction,
                                                       IEnumerable<IJournalTransaction> deletedJournals)
        {
            if (accountingEvent.IsReversal && deletedJournals == null)
            {
                // The reversal id is cast from a nullable value, so a reversal is expected to
                // carry ReversalBusinessEventId.
                int reversalOfId = (int)accountingEvent.ReversalBusinessEventId;
                IEnumerable<IJournalTransaction> reversedJournals =
                    this.JournalServiceInstance.GetTransactionsByEvent(context, reversalOfId);

                this.JournalServiceInstance.AuditJournalTransactionReversalDelete(context, journalTransaction,
                                                                                  reversedJournals.FirstOrDefault(), false);
            }
            else if (accountingEvent.IsNew)
            {
                this.JournalServiceInstance.AuditJournalTransactionCreationEdit(context, journalTransaction, null);
            }
            else
            {
                this.JournalServiceInstance.AuditJournalTransactionCreationEdit(context, journalTransaction, deletedJournals.FirstOrDefault());
            }
        }

        /// <summary>
        /// Moves bank-feed approval from the deleted journal lines to matching lines of the new
        /// transaction; if none match, the whole bank-transaction match is undone instead.
        /// </summary>
        private void TransferJournalLinesBankFeedApprovedStatus(Tree<IBusinessOperation> context,
            IList<IJournalTransaction> deletedTransactions, IJournalTransaction createdJournalTransaction)
        {
            // Unlike DeleteBankFeedApprovedStatus, no Distinct is applied here; the ids are only
            // used for lookup and exclusion.
            var deletedJournalLineIds = (from t in deletedTransactions from jl in t.JournalLines select jl.Id).ToArray();

            if (!deletedJournalLineIds.Any())
                return;

            var bankFeedApprovedJournalLineService = new BankFeedJournalLineService();

            List<ISAPIBankFeedJournalLine> existingBankFeedApprovedJournalLines =
                bankFeedApprovedJournalLineService.GetItemsByJournalLineIds(context, deletedJournalLineIds).ToList();

            // Returns early when none of the old lines was approved against a bank-feed
            // transaction, since there is nothing to transfer or undo.
            if (!existingBankFeedApprovedJournalLines.Any())
                return;

            // The old approval records are removed up front in every remaining case; they are
            // either re-created on the new lines or the match is dissolved below.
            existingBankFeedApprovedJournalLines.ForEach(t => bankFeedApprovedJournalLineService.DeleteItem(context, t));

            var journalLinesThatNeedApprovedStatusTransfer = this.GetJournalLinesThatNeedBankFeedApprovedStatusTransfer(context, deletedTransactions, createdJournalTransaction, existingBankFeedApprovedJournalLines);

            // When no approved old line maps to a new line, the approval cannot move, so the other
            // lines approved against the same bank transactions (outside the deleted set) are also
            // unapproved, and their clear status is reset to false.
            if (!journalLinesThatNeedApprovedStatusTransfer.Any())
            {
                var bankFeedsApprovalBankFeedTransactionIds = existingBankFeedApprovedJournalLines.Select(a => a.BankFeedTransactionId).ToArray();
                var othersApprovedWithSameBankTransaction = bankFeedApprovedJournalLineService
                    .GetItemsByBankFeedTransactionId(context, bankFeedsApprovalBankFeedTransactionIds)
                    .Where(a => !deletedJournalLineIds.Contains(a.JournalLine.Id)).ToList();


                if (othersApprovedWithSameBankTransaction.Any())
                {
                    othersApprovedWithSameBankTransaction.ForEach(t => bankFeedApprovedJournalLineService.DeleteItem(context, t));
                    var otherApprovedJournalLineIds = othersApprovedWithSameBankTransaction.Select(a => a.JournalLine.Id).ToArray();
                    this.JournalServiceInstance.UpdateJournalLinesClearStatus(context, otherApprovedJournalLineIds, false);
                }

                return;
            }

            // Otherwise the approvals are re-created on the destination lines of the mapped pairs.
            this.SetBankFeedApprovedStatusOnNewJournalLines(context, existingBankFeedApprovedJournalLines, journalLinesThatNeedApprovedStatusTransfer);

        }

        private List<JournalLineCopy> GetJournalLinesThatNeedBankFeedApprovedStatusTransfer(Tree<IBusinessOperation> context,
            IList<IJournalTransaction> deletedTransactions, IJournalTransaction createdJournalTransaction,
            IEnumerable<ISAPIBankFeedJournalLine> bankFeedsApprovals)
        {
            var bankFeedsApprovalsJournalIds = bankFeedsApprovals.Select(t => t.JournalLine.Id).Distinct().ToList();
            Func<IList<IJournalLine>, IList<IJournalLine>> filterJournalLines = jll => jll.Join(bankFeedsApprovalsJournalIds,
                jl => jl.Id, bfjlId => bfjlId, (jl, bfjlId) => jl).ToList();

            // The reconciliation helper pairs old (source) lines with new (destination) lines,
            // using the same matching it applies when copying reconciliation status, and restricts
            // candidates with the filter.
            return JournalReconciliationHelper.GetJournalLinesToCopyReconciliationOrBankFeedApproval(context, this.JournalTransactionService, deletedTransactions,  
                new[] { createdJournalTransaction }, filterJournalLines).ToList();
        }

        private void SetBankFeedApprovedStatusOnNewJournalLines(Tree<IBusinessOperation> context,
            IEnumerable<ISAPIBankFeedJournalLine> bankFeedsApprovals, IEnumerable<JournalLineCopy> journalLinesThatNeedApprovedStatusTransfer)
        {
            var bankFeedJournalLineService = new BankFeedJournalLineService();

            // Only pairs with both a source and a destination are kept; joining on the source line
            // id attaches each old line's approval record, so an old line with two records gives
            // two entries.
            var needsApprovedStatusTransfer = journalLinesThatNeedApprovedStatusTransfer.Where(t => t.Source != null && t.Destination != null)
                                    .Join(bankFeedsApprovals, jltc => jltc.Source.Id, bfa => bfa.JournalLine.Id, (jltc, bfa) => new { JournalLine = jltc, BankFeedJournalLine = bfa })
                                    .ToList();
           
            
            foreach (var transferLine in needsApprovedStatusTransfer)
            {
                // A new approval record copies the bank transaction id and matching type and is
                // attached to the destination line rather than saved directly through the
                // journal-line service.
                var newSAPIBankFeedJournalLine = JalviBexDynamicType<IBankFeedJournalLine>.NewInstance();
                newSAPIBankFeedJournalLine.BankFeedTransactionId = transferLine.BankFeedJournalLine.BankFeedTransactionId;
                newSAPIBankFeedJournalLine.MatchingType = transferLine.BankFeedJournalLine.MatchingType;

                transferLine.JournalLine.Destination.BankFeedJournalLine = newSAPIBankFeedJournalLine;
            }

            
            // Collects the bank transaction ids of every transferred match; an id can repeat when
            // several lines were matched to one bank transaction.
            var bankTransactionIds = needsApprovedStatusTransfer.Where(a => a.JournalLine != null).Select(a => a.BankFeedJournalLine.BankFeedTransactionId).ToArray();

            var bankFeedTransactionService = new BankFeedTransactionService();

            // Every bank transaction whose match moved to the new lines is set back to Approved.
            bankFeedTransactionService.UpdateStatus(context, bankTransactionIds, FeedTransactionStatus.Approved);
        }

        protected IJournalTransaction CreateNewJournalTransaction(Tree<IBusinessOperation> context, TIEvent accountingEvent, SourceJournalType journalType)
        {
            // The new transaction is dated with the event's DateOccurred.
            return JournalServiceInstance.GetNewJournalTransaction(context, journalType , accountingEvent.DateOccurred);
        }

        protected IJournalLine CreateNewJournalLine(
            int? accountId,
            int? jobId,
            string description,
            decimal amount,
            bool isCredit,
            decimal amountForeign = 0m,
            decimal? unitCount = null)
        {
            // A line without an account is allowed only for a zero amount, in which case null is
            // returned and callers must skip it; a non-zero amount with no account throws
            // AccountNotSetOnTransaction.
            if (accountId == null)
            {
                if (amount == Decimal.Zero)
                {
                    return null;
                }

                throw new HuxleyDataException(ExceptionCodes.AccountNotSetOnTransaction);
            }

            // Negative amounts are made positive by switching sides: an amount of -50 with
            // isCredit false becomes a 50 credit.
            if (amount < decimal.Zero)
            {
                amount = -amount;
                isCredit = !isCredit;
            }

            // The foreign amount loses only its sign; the debit or credit side is decided by the
            // base amount alone.
            if (amountForeign < decimal.Zero)
            {
                amountForeign = -amountForeign;
            }

            return JournalServiceInstance.GetNewJournalLine(accountId.Value, amount, isCredit, jobId, description,
                                                            amountForeign, unitCount);
        }

        /// <summary>
        /// Builds the tax component lines against the given journal transaction; the overload below
        /// builds with a null transaction.
        /// </summary>
        protected IEnumerable<IJournalLine> CreateTaxComponentJournalLines(IJournalTransaction journalTransaction, ITaxTransactionComponent taxTransactionComponent,
                                                 bool isCredit, string description,
                                                 int? eventAccountId, int? lineAccountId)
            => new TaxTransactionJournalBuilder()
                .SetTaxTransactionComponent(taxTransactionComponent)                
                .SetIsCredit(isCredit)
                .SetDescription(description)
                .SetEventAccountId(eventAccountId)
                .SetLineAccountId(lineAccountId)
                .Build(journalTransaction);

        protected IEnumerable<IJournalLine> CreateTaxComponentJournalLines(ITaxTransactionComponent taxTransactionComponent,
         bool isCredit, string description,
         int? eventAccountId, int? lineAccountId)
        {
            return new TaxTransactionJournalBuilder()
                .SetTaxTransactionComponent(taxTransactionComponent)
                .SetIsCredit(isCredit)
                .SetDescription(description)
                .SetEventAccountId(eventAccountId)
                .SetLineAccountId(lineAccountId)
                .Build(null);
        }

        /// <summary>
        /// Sets the event's date on tax transactions and renumbers lines; events without an
        /// ILineCollection, or whose Lines is not an ICollection, are left unchanged.
        /// </summary>
        protected virtual void ProcessLineCollection(TIEvent instance)
        {
            ILineCollection listWithLines = instance as ILineCollection;
            if (listWithLines == null)
                return;

            var lines = listWithLines.Lines as ICollection;
            if (lines == null)
                return;

            // after business occured date has been set (set by user in
            // front-end), set all of the tax transactions with the 
            // appropriate date

            if (instance is IOccurredEvent)
            {
                // Only taxable lines that already have a tax transaction are updated, and only for
                // events that are IOccurredEvent.
                IEnumerable<ITaxableLine> taxTransactions = lines.OfType<ITaxableLine>().
                    Where(a => a.TaxTransaction != null);
                foreach (ITaxableLine taxTransaction in taxTransactions)
                    taxTransaction.TaxTransaction.Date = instance.DateOccurred;
            }


            // Line numbers start at 0 in collection order, and entries that are neither
            // IOrderedLine nor IOrderedItem do not use a number; for example, [ordered, plain,
            // ordered] becomes 0, none, 1.
            var counter = 0;
            foreach (object o in lines)
            {
                // IOrderedLine is tried first, and IOrderedItem is used only as a fallback.
                var lineItem = o as IOrderedLine;
                if (lineItem != null)
                    lineItem.LineNumber = counter++;
                else
                {
                    var itemOuter = o as IOrderedItem;
                    if (itemOuter != null)
                        itemOuter.LineNumber = counter++;
                }
            }
        }

        #region GetReversal

        /// <summary>
        /// Gets a transient reversal entity, bound to an unsaved reversing transaction claim belonging to a newly created transient unsaved reversing event
        /// </summary>
        /// <param name="context">The context in which the Tree Node which will contain the Operation will run.</param>
        /// <param name="originalEvent">The original business event on which we will base the reversal event</param>
        /// <returns>A new transient reversal event</returns>
        public virtual TIEvent GetReversal(Tree<IBusinessOperation> context, TIEvent originalEvent)
        {
            throw new NotImplementedException("Concrete implementation not found");
        }

        #endregion
    }
}
