/*
 * Creates, merges, audits, posts and reverses journal transactions and their lines. New
 * transactions come from a transaction service and are stamped with audit data; new lines come
 * from a dynamic type factory, optionally with their sign normalised. Lines are merged by matching
 * account and job, so entries on the same key net into one line. Inserting with posting, and
 * deleting, both feed line amounts into account balances and job caches before the transaction
 * service stores the transaction. Deleting also stores a cloned, reversed copy that joins the
 * deleted transaction's audit group, and the two helper accounting services are created lazily on
 * first use.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   using VALNEVIK.Huxley.API;
   using VALNEVIK.Huxley.API.Core;
   using VALNEVIK.Huxley.API.Entities;
   using VALNEVIK.Huxley.API.Operations;
   using VALNEVIK.Huxley.API.Projections;
   using VALNEVIK.Huxley.BusinessLayer.Utilities;
   using VALNEVIK.Huxley.Services.API.Entities;
   using VALNEVIK.Huxley.Utilities;
   using VALNEVIK.Huxley.Utilities.Core;
   using VALNEVIK.JalviBex.API.Entities;
   using VALNEVIK.JalviBex.BusinessLayer.API.Services;
   using VALNEVIK.JalviBex.BusinessOperations;
   using VALNEVIK.JalviBex.Dynamic;
   using VALNEVIK.JalviBex.QueryRepository.Utilities;

    /// <summary>
   /// Implementation of <see cref="IJournalService"/> interface.
   /// </summary>
   /// 
    public class JournalService : IJournalService
    {        
         /// <summary>
         /// Created in the constructor and used for every new, inserted and deleted transaction,
         /// including the reversal stored on delete.
         /// </summary>
         private readonly JournalTransactionService _journalTransactionService;
      
            /// <summary>
            /// Generalised accounting service. Used in scenarios when not subclassed from <see cref="GeneralAccountingService"/>.
            /// </summary>
            private GeneralAccountingService _generalAccountingService;

            /// <summary>
            /// Job financial service - deals with updating Job cached values.
            /// </summary>
            private IJobFinancialService _jobFinancialService;

            /// <summary>
            /// Gets length of a description on a Journal Line.
            /// </summary>
            private int MaxJournalLineDescLength => 1000;

            /// <summary>
            /// Initializes a new instance of the <see cref="JournalService"/> class.
            /// </summary>
            public JournalService()
            {
                // Only the transaction service is built here; the job and general accounting
                // services are created by their properties on first access.
                _journalTransactionService = new JournalTransactionService();
            }

            /// <summary>
            /// Gets an instance of Job accounting service to use internally.
            /// </summary>
            private IJobFinancialService JobFinancialService => _jobFinancialService ?? (_jobFinancialService = new JobFinancialService());

            /// <summary>
            /// Gets an instance of general accounting service to use internally.
            /// </summary>
            protected GeneralAccountingService JournalAccountingService =>
                _generalAccountingService ?? (_generalAccountingService = new GeneralAccountingService());


            /// <summary>
            /// Called when user wants to delete a single <see cref="IJournalTransaction">Journal Transaction</see>.
            /// </summary>
            /// <param name="context">Parent context.</param>
            /// <param name="deleteItem">Transaction instance.</param>
            /// <param name="isSystemDelete">Will change audit operation type.</param>
            public void DeleteTransaction(
                Tree<IBusinessOperation> context, IJournalTransaction deleteItem, bool isSystemDelete)
            {
                // The original is deleted first, and then a reversing copy is posted so that
                // balances and job caches are brought back by the opposite amounts.
                _journalTransactionService.DeleteItem(context, deleteItem);

                // The reversal takes the deleted transaction's group id, so the delete shows up in
                // the same audit group as the original.
                PostInvertingTransaction(context, deleteItem, isSystemDelete);
            }
         
         /// <summary>
         /// Returns an unposted transaction with its journal type and occurrence date set, already
         /// stamped with session, user, audit time and the Insert operation type.
         /// </summary>
         public IJournalTransaction GetNewJournalTransaction(
            Tree<IBusinessOperation> context, SourceJournalType journalType, DateTime dateOccurred)
         {
            IJournalTransaction transaction = _journalTransactionService.GetNewItem();

            transaction.JournalType = journalType;
            transaction.DateOccurred = dateOccurred;
            transaction.EntryStatus = JStatus.Unposted;

            AuditJournalTransaction(context, transaction);

            return transaction;
         }

         /// <summary>
         /// Stamps audit data on the inserted transaction, then sets the operation type. It uses
         /// ReversalDelete when this is not a system delete and the transaction has a non-zero
         /// business event id or a loaded business event marked as a reversal; otherwise it uses
         /// SystemDelete or Delete. Reversals built by GetReversal have both event fields cleared,
         /// so that path always gets Delete or SystemDelete. The returned group id is null when
         /// there is no deleted transaction and the inserted one had none.
         /// </summary>
         public int? AuditJournalTransactionReversalDelete(
            Tree<IBusinessOperation> context, IJournalTransaction insertedTransaction, IJournalTransaction deletedTransaction,
            bool isSystemDelete)
         {
            AuditJournalTransaction(context, insertedTransaction);

            if (!isSystemDelete && insertedTransaction.BusinessEventId != null && insertedTransaction.BusinessEventId != 0)
            {
               insertedTransaction.AuditOperationType = (int) IBTEntityBase.AuditOperationTypes.ReversalDelete;
            }
            else if (!isSystemDelete && insertedTransaction.BusinessEvent != null && insertedTransaction.BusinessEvent.IsReversal)
            {
               insertedTransaction.AuditOperationType = (int) IBTEntityBase.AuditOperationTypes.ReversalDelete;
            }
            else
            {
               insertedTransaction.AuditOperationType = isSystemDelete
                                                           ? (int) IBTEntityBase.AuditOperationTypes.
                                                                        SystemDelete
                                                           : (int) IBTEntityBase.AuditOperationTypes.Delete;
            }

            if (deletedTransaction != null)
            {
               // The group chains back to the first version; for example, a deleted transaction
               // with GroupId null and Id 42 gives 42, and one with GroupId 7 gives 7 whatever its
               // Id.
               insertedTransaction.GroupId = deletedTransaction.GroupId ?? deletedTransaction.Id;
            }

            return insertedTransaction.GroupId;
         }

         /// <summary>
         /// When a previous version exists, the new transaction is marked as an Update and joins
         /// that version's group, and the group id is returned. With no previous version it is an
         /// Insert and null is returned, even if the inserted transaction already carries a group
         /// id.
         /// </summary>
         public int? AuditJournalTransactionCreationEdit(
            Tree<IBusinessOperation> context,
            IJournalTransaction insertedTransaction, IJournalTransaction deletedTransaction)
         {
            AuditJournalTransaction(context, insertedTransaction);

            if (deletedTransaction != null)
            {
               insertedTransaction.AuditOperationType = (int) IBTEntityBase.AuditOperationTypes.Update;
               insertedTransaction.GroupId = deletedTransaction.GroupId ?? deletedTransaction.Id;
               return insertedTransaction.GroupId;
            }

            insertedTransaction.AuditOperationType = (int) IBTEntityBase.AuditOperationTypes.Insert;
            return null;
         }

         public IJournalLine GetNewJournalLine()
         {
            // Returns an empty line with no account, amount or flags set; GetNewJournalLine fills
            // these in.
            return JalviBexDynamicType<IJournalLine>.NewInstance();
         }

         /// <summary>
         /// A transaction must have either a loaded business event or a non-zero business event id,
         /// or the call throws before anything is posted. With posting on, balances and job caches
         /// are updated before the transaction service inserts the item, and the method returns
         /// whatever that insert returns.
         /// </summary>
         public Tree<IBusinessOperation> InsertTransaction(
            Tree<IBusinessOperation> context, IJournalTransaction transaction, bool postToAccounts)
         {
            // no transaction should be inserted without business event
            if (transaction.BusinessEvent == null && (transaction.BusinessEventId == null || transaction.BusinessEventId == 0))
            {
               throw new HuxleyApplicationException(ExceptionCodes.BusinessEventNotCreatedForTransaction);
            }

            if (postToAccounts)
            {
               transaction.DatePosted = DateUtility.NowForServices();
               var config = context.GetAccountingProperties<IAccountingPropertiesValidationProjection>();
               // A transaction dated before the start of the current financial year passes false
               // for updatePandLBalances, so its P&L balances are left alone. A missing
               // DateOccurred counts as not previous.
               var isDateOccuredInPreviousFinancialYear = IsInPreviousFinancialYear(transaction.DateOccurred, config.StartOfFinancialYear.Date);

               PostAccountBalance(context, transaction, !isDateOccuredInPreviousFinancialYear);
               UpdateJobActivity(context, transaction);
            }

            return _journalTransactionService.InsertItem(context, transaction);
         }

         /// <summary>
         /// Each line from a snapshot is merged into another line of the same account and job and
         /// then removed. For example, a debit 100 and a credit 30 on one key become a single debit
         /// 70: the credit line drops to -70, is flipped to a 70 debit, and the debit line is
         /// removed.
         /// </summary>
         public void ConsolidateLinesInTransaction(IJournalTransaction transaction)
         {
            foreach (var item in transaction.JournalLines.ToList())
            {
               ConsolidateLineInTransaction(transaction, item);
            }
         }

         /// <summary>
         /// Each new line is merged into, or appended to, the transaction's own line list; with
         /// consolidateLines false, every line is simply appended.
         /// </summary>
         public void ConsolidateLinesIntoTransaction(
            IJournalTransaction transaction, IEnumerable<IJournalLine> newLines, bool consolidateLines = true)
         {
            foreach (var line in newLines)
            {
               ConsolidateLineIntoTransaction(transaction, line, consolidateLines);
            }
         }

         /// <summary>
         /// This is the same as the transaction overload, but works on any line list given by the
         /// caller.
         /// </summary>
         public void ConsolidateLinesIntoJournalLines(
            IList<IJournalLine> journalLines, IEnumerable<IJournalLine> newLines, bool consolidateLines = true)
         {
            foreach (var line in newLines)
            {
               ConsolidateLineIntoJournalLines(journalLines, line, consolidateLines);
            }
         }
         
         /// <summary>
         /// Creates a new instance of journal line supporting foreign currency amounts.
         /// Amounts are always converted to be positive numbers (handled in parameters).
         /// If amount is negative creates a new Journal Line with the opposite Credit flag.
         /// </summary>
         /// <param name="accountId">The account id.</param>
         /// <param name="amount">The amount.</param>
         /// <param name="isCredit">if set to <c>true</c> [is credit].</param>
         /// <param name="jobId">The job id.</param>
         /// <param name="description">The description.</param>
         /// <param name="amountForeign">The foreign amount.</param>
         /// <param name="unitCount">The unit count for reporting.</param>
         /// <returns>
         /// journal line instance.
         /// </returns>
         public IJournalLine GetNewNormalizedJournalLine(
            int accountId,
            decimal amount,
            bool isCredit,
            int? jobId,
            string description,
            decimal amountForeign = 0,
            decimal? unitCount = null)
         {
            // Normalises the sign. For example, amount -50 as a debit becomes a 50 credit, keeping
            // Amount and amountForeign non-negative.
            decimal adjAmount = (amount < 0) ? -amount : amount;
            // The credit flag follows only the sign of the local amount; a negative foreign amount
            // is made positive without changing the flag.
            bool adjIsCredit = (amount < 0) ? !isCredit : isCredit;
            decimal adjAmountForeign = (amountForeign < 0) ? -amountForeign : amountForeign;

            return GetNewJournalLine(accountId, adjAmount, adjIsCredit, jobId, description, adjAmountForeign, unitCount);
         }

         /// <summary>
         /// Stores values as given, with no sign normalisation, so callers passing negative amounts
         /// should use GetNewNormalizedJournalLine instead.
         /// </summary>
         public IJournalLine GetNewJournalLine(
            int accountId,
            decimal amount,
            bool isCredit,
            int? jobId,
            string description,
            decimal amountForeign = 0,
            decimal? unitCount = null)
         {
            IJournalLine journalLine = JalviBexDynamicType<IJournalLine>.NewInstance();
            journalLine.AccountId = accountId;
            journalLine.Amount.Value = amount;
            journalLine.IsCredit = isCredit;
            journalLine.JobId = jobId;
            journalLine.Description = description;
            journalLine.UnitCount = unitCount;
            journalLine.AmountForeign = amountForeign;

            return journalLine;
         }

         public IEnumerable<IJournalTransaction> GetTransactionsByEvent(
            Tree<IBusinessOperation> context, int businessEventId)
         {
            // Reads the transactions stored in the context scope under ExistingTransactionsKey and
            // filters them lazily by business event id, so no new data is loaded here.
            return context.GetScopedValue<ScopedValues, IEnumerable<IJournalTransaction>>(
                ScopedValues.ExistingTransactionsKey)
               .Where(x => x.BusinessEventId == (int) businessEventId);
         }

         /// <summary>
         /// Delegates to the list overload using the transaction's own line collection.
         /// </summary>
         public void ConsolidateLineIntoTransaction(
            IJournalTransaction journalTransaction, IJournalLine journalLine, bool consolidate = true)
         {
            ConsolidateLineIntoJournalLines(journalTransaction.JournalLines, journalLine, consolidate);
         }

         /// <summary>
         /// When consolidating, the first existing line with the same account and job absorbs the
         /// new line, and the new line itself is never added. Otherwise the new line is appended.
         /// For example, an existing debit 100 and a new credit 100 on the same key net to zero, so
         /// the existing line is removed and nothing is added.
         /// </summary>
         public void ConsolidateLineIntoJournalLines(
            IList<IJournalLine> journalLines, IJournalLine journalLine, bool consolidate)
         {
            // make a copy of the collection so we can modify the lines collection in foreach loop
            var lines = journalLines.ToList();

            if (consolidate)
            {
               foreach (var line in lines)
               {
                  // Both ids are nullable, so two lines that both have no job match each other on
                  // account alone.
                  if (line.AccountId == journalLine.AccountId && line.JobId == journalLine.JobId)
                  {
                     //if the debit flags are the same - Add the amounts together
                     if (line.IsCredit == journalLine.IsCredit)
                     {
                        line.Amount.Value += journalLine.Amount.Value;
                        line.AmountForeign += journalLine.AmountForeign;
                     }
                     //If debit flags are different - subtract the amounts 
                     else
                     {
                        line.Amount.Value -= journalLine.Amount.Value;
                        line.AmountForeign -= journalLine.AmountForeign;

                        // A negative result means the new line outweighed the old one; for
                        // example, a debit 40 minus a credit 100 gives -60, which is stored as a
                        // credit 60.
                        if (line.Amount.Value < 0)
                        {
                           line.Amount.Value = Math.Abs(line.Amount.Value);
                           line.IsCredit = !line.IsCredit;
                        }
                        // The foreign amount is only made positive; the credit flag is decided by
                        // the local amount alone.
                        if (line.AmountForeign < 0)
                        {
                           line.AmountForeign = Math.Abs(line.AmountForeign);
                        }
                     }

                     //If the amount of both local and foreign currencies is 0, remove the line
                     if (line.Amount.Value == 0 && line.AmountForeign == 0)
                     {
                        // The line is removed only when both local and foreign amounts are zero,
                        // so a line that still has a foreign amount stays in the list.
                        journalLines.Remove(line);
                     }
                     else
                     {
                        ConcatenateLineDescriptions(line, journalLine);
                     }

                     // Only the first matching line absorbs the new line; later lines with the
                     // same key are left unchanged.
                     return; //Quit Loop
                  }
               }
            }

            // This is reached when consolidation is off or no line matched.
            journalLines.Add(journalLine);
         }

         #region Internal

         /// <summary>
         /// Builds a reversal of the deleted transaction, marks it Posted and audits it as a delete
         /// in the deleted transaction's group. It then posts the reversal to account balances and
         /// job caches, using its own date for the P&amp;L check, and inserts it. The value
         /// returned by the insert is discarded.
         /// </summary>
         private void PostInvertingTransaction(
            Tree<IBusinessOperation> context, IJournalTransaction journalTransaction, bool isSystemDelete)
         {
            // The reversal is a new, unsaved transaction with reversed lines and no business
            // event.
            var reversalTransaction = GetReversal(journalTransaction);

            // Mark reversals explicitly as 'Posted' status
            reversalTransaction.EntryStatus = JStatus.Posted;

            AuditJournalTransactionReversalDelete(context, reversalTransaction, journalTransaction, isSystemDelete);

            var config = context.GetAccountingProperties<IAccountingPropertiesValidationProjection>();
            var isDateOccuredInPreviousFinancialYear = IsInPreviousFinancialYear(reversalTransaction.DateOccurred, config.StartOfFinancialYear.Date);

            PostAccountBalance(context, reversalTransaction, !isDateOccuredInPreviousFinancialYear);
            UpdateJobActivity(context, reversalTransaction);

            _journalTransactionService.InsertItem(context, reversalTransaction);
         }

         /// <summary>
         /// Clones the whole transaction with its lines, then resets ids to 0 and sets IsNew on the
         /// clone and on each line, so they are stored as new rows rather than overwriting the
         /// original. The properties are set through dynamic.
         /// </summary>
         private IJournalTransaction GetReversal(IJournalTransaction originalTransaction)
         {
            // cloning
            var transaction = (IJournalTransaction) ObjectCloner.CloneObject(originalTransaction);
            ((dynamic) transaction).Id = 0;
            ((dynamic) transaction).IsNew = true;

            foreach (var item in transaction.JournalLines)
            {
               ((dynamic) item).Id = 0;
               ((dynamic) item).IsNew = true;
               // Reverse is called on each cloned line after its identity has been reset, so the
               // original lines are not touched.
               item.Reverse();
            }

            // create a new event
            transaction.BusinessEventId = null;
            // Clearing both the id and the loaded event means
            // AuditJournalTransactionReversalDelete cannot choose ReversalDelete for this copy.
            transaction.BusinessEvent = null;

            return transaction;
         }

         /// <summary>
         /// Returns true only when the date is strictly before the start; a date equal to the
         /// start, or a null date, returns false. Callers pass the start as its Date part, which is
         /// midnight.
         /// </summary>
         private bool IsInPreviousFinancialYear(DateTime? date, DateTime startOfFinancialYear)
         {
            if (date.HasValue)
            {
               return date.Value.CompareTo(startOfFinancialYear) < 0;
            }

            return false;
         }

         /// <summary>
         /// Sets the Insert operation type as a default that the audit methods above overwrite for
         /// updates and deletes. RowHash is reset to an empty array on every stamped transaction,
         /// including clones.
         /// </summary>
         private void AuditJournalTransaction(Tree<IBusinessOperation> context, IJournalTransaction journalTransaction)
         {
            var executionContext = context.GetExecutionContext();

            journalTransaction.SessionId = executionContext.LoginSessionId;
            journalTransaction.UserId = executionContext.CurrentUserId;
            journalTransaction.AuditDateOccurred = DateUtility.NowForServices();
            journalTransaction.AuditOperationType = (int) IBTEntityBase.AuditOperationTypes.Insert;

            journalTransaction.RowHash = new byte[0];
         }

         /// <summary>
         /// Does nothing if the transaction has no occurrence date or no line with an account.
         /// Otherwise each line's non-negative amount and its credit flag go to the account
         /// financial service together with the transaction's currency, date and 13-period flag. A
         /// new AccountFinancialService is created on each call.
         /// </summary>
         private void PostAccountBalance(
            Tree<IBusinessOperation> context, IJournalTransaction journalTransaction,
            bool updatePandLBalances = true)
         {
            if (!journalTransaction.DateOccurred.HasValue)
            {
               return;
            }

            var lines = journalTransaction.JournalLines.Where(line =>
               line.AccountId.HasValue).ToList();
            if (!lines.Any())
            {
               return;
            }

            var accountFinancialService = new AccountFinancialService();
            var accounts = context.GetAccounts();

            foreach (var line in lines)
            {
               IAccountProjection account = null;

               if (line.AccountId != null)
               {
                  // Accounts are looked up by id from the context's account collection.
                  account = accounts[line.AccountId.Value];
               }

               decimal amount = line.Amount.Value;
               decimal amountForeign = line.AmountForeign;

               accountFinancialService.UpdateAccountFinancialInfo(
                   context,
                   account,
                   amount,
                   amountForeign,
                   journalTransaction.ForeignCurrencyId,
                   line.IsCredit,
                   journalTransaction.DateOccurred.Value,
                   journalTransaction.Is13Period,
                   updatePandLBalances,
                   line.UnitCount);
            }
         }

         /// <summary>
         /// Only lines with both a job and an account are counted. Each amount gets a sign based on
         /// the account's normal side, and it is added to the job caches through the lazily created
         /// job financial service.
         /// </summary>
         private void UpdateJobActivity(Tree<IBusinessOperation> context, IJournalTransaction journalTransaction)
         {
            var jobLines = journalTransaction.JournalLines.Where(l => l.JobId != null).ToArray();
            // if job lines is present, check job totals
            if (jobLines.Any())
            {
               var accounts = context.GetAccounts();
               var jobs = context.GetJobs();
               foreach (var line in jobLines)
               {
                  if (line.JobId != null && line.AccountId != null)
                  {
                     var job = jobs[line.JobId.Value];
                     var account = accounts[line.AccountId.Value];

                     var accountDependentAmount = GetAmountForJobActivity(account, line);
                     UpdateJobCaches(context, job, accountDependentAmount, journalTransaction.DateOccurred.Value, account, journalTransaction.Is13Period);
                  }
               }
            }
         }

         private void UpdateJobCaches(Tree<IBusinessOperation> context, IJobProjection job, decimal amount, DateTime transactionDate, IAccountProjection account, bool is13Period)
         {
            JobFinancialService.AddToCaches(context, job, account, transactionDate, amount, is13Period);
         }

         /// <summary>
         /// The result is positive when the line is on the account's normal side. For example, a
         /// credit 200 on a credit-normal account gives +200 and a debit 200 gives -200, while a
         /// debit 200 on a debit-normal account gives +200.
         /// </summary>
         private static decimal GetAmountForJobActivity(IAccountProjection account, IJournalLine journalLine)
         {
            //Convention: For income accounts: CRs are positive amounts, for cost accounts: CRs are negative amounts
            var result = account.IsCredit ?
               (journalLine.IsCredit ? journalLine.Amount.Value : -journalLine.Amount.Value) :
               (journalLine.IsCredit ? -journalLine.Amount.Value : journalLine.Amount.Value);

            return result;
         }

         private void ConsolidateLineInTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine)
         {
            ConsolidateJournalLines(journalTransaction.JournalLines, journalLine);
         }

         /// <summary>
         /// Unlike ConsolidateLineIntoJournalLines, the line here is already in the list. It is
         /// skipped by reference so it cannot match itself. On a match it is merged and removed;
         /// with no match, the list is left unchanged.
         /// </summary>
         private void ConsolidateJournalLines(IList<IJournalLine> journalLines, IJournalLine journalLine)
         {
            // make a copy of the collection so we can modify the lines collection in foreach loop
            var lines = journalLines.ToList();

            foreach (var line in
               lines.Where(l => !ReferenceEquals(l, journalLine)))
            {
               if (line.AccountId == journalLine.AccountId && line.JobId == journalLine.JobId)
               {
                  //if the debit flags are the same - Add the amounts together
                  if (line.IsCredit == journalLine.IsCredit)
                  {
                     line.Amount.Value += journalLine.Amount.Value;
                     line.AmountForeign += journalLine.AmountForeign;
                  }
                  //If debit flags are different - subtract the amounts 
                  else
                  {
                     line.Amount.Value -= journalLine.Amount.Value;
                     line.AmountForeign -= journalLine.AmountForeign;

                     //If the balance is negative flip the DR/CR flag
                     if (line.Amount.Value < 0)
                     {
                        line.Amount.Value = Math.Abs(line.Amount.Value);
                        line.IsCredit = !line.IsCredit;
                     }
                     if (line.AmountForeign < 0)
                     {
                        line.AmountForeign = Math.Abs(line.AmountForeign);
                     }
                  }

                  //If the amount of both local and foreign currencies is 0, remove the line
                  if (line.Amount.Value == 0 && line.AmountForeign == 0)
                     journalLines.Remove(line);
                  else
                     ConcatenateLineDescriptions(line, journalLine);

                  // The source line is removed because its amounts now live in the matching line;
                  // this happens even when the matching line was removed for netting to zero.
                  journalLines.Remove(journalLine);

                  return; //Quit Loop
               }
            }
         }

         /// <summary>
         /// Does nothing when the source has no description and copies it when the target has none.
         /// Otherwise it appends "; " and as much of the source as fits in 1000 characters. For
         /// example, a 995-character target leaves 1000 - 995 - 2 = 3 characters, giving exactly
         /// 1000; a 998-character target leaves 0, so nothing is appended.
         /// </summary>
         public void ConcatenateLineDescriptions(IJournalLine journalTo, IJournalLine journalFrom)
         {
            if (String.IsNullOrEmpty(journalFrom.Description))
            {
               return;
            }
            
            if (String.IsNullOrEmpty(journalTo.Description))
            {
               journalTo.Description = journalFrom.Description;
               return;
            }

            int charsAvailable = MaxJournalLineDescLength - journalTo.Description.Count() - "; ".Length;
            if (charsAvailable > 0)
            {
               int charsToAdd = Math.Min(charsAvailable, journalFrom.Description.Length);
               journalTo.Description = journalTo.Description + "; " + journalFrom.Description.Substring(0, charsToAdd);
            }
         }

         #endregion

         #region UpdateClearedStatus

         public void UpdateJournalLinesClearStatus(Tree<IBusinessOperation> context, int[] journalLineIds, bool status)
         {
            // Only adds a child operation to the context tree with the ids and status; this call
            // itself changes no line.
            context.AddChild(new UpdateJournalLineClearedBusinessOperation(status, journalLineIds));
         }

         #endregion

    }
}
