using System.Collections.Generic;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using System;
using VALNEVIK.Huxley.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Manages all activity relating to updates of a <see cref="IJournalTransaction"/> entity and its associated journal lines.  
	/// 
	/// <see cref="IJournalLine"/>
	/// </summary>
	public interface IJournalService : IBusinessObjectService
    {
        /// <summary>
        /// Gets the journal transactions for a particular business event.  
        /// </summary>
        /// <remarks>
        /// When reversing a business event there may also be a variety of events associated with that master event.  This routine is responsible for 
        /// handling the transactions and sub transactions required to complete the event.
        /// 
        /// For example, when a cheque is deleted, it will delete itself, and then delete all transactions that it has created, which would be the accounting
        /// transactions for the associated allocation lines.
        /// 
        /// Implementers NOTE:  this method needs to be used over Table opening to keep the QueryArchitecture working.  Optimising the query clauses is left to the 
        /// query executor, and not this method (WEB-45706).
        /// </remarks>
        /// <param name="context">The context telling the system which part of the record to reverse.</param>
        /// <param name="businessEventId">The business event id.</param>
        /// <returns>
        /// A collection of journal transactions.
        /// </returns>
        IEnumerable<IJournalTransaction> GetTransactionsByEvent(Tree<IBusinessOperation> context, int businessEventId);

        /// <summary>
        /// This activity caters for the deletion of transactions, and the associated reversing of balances on 
        /// all objects participating in the transaction.  This routine must also take into account any cascading changes that have occurred as a result of this. 
        /// 
        /// The routine should typically be used to reverse a transaction with a high level of certainty.  In order to take 
        /// into account the complex requirements of the transaction reversal, the route also caters for updating the various
        /// contribution models that position an object within a domain, and should cater for changes to objects that have occurred since they were 
        /// originally posted.  For example, if we wish to reverse a journal transaction for an account that is within a tax code, we need to notify that 
        /// the tax code has changed.
        /// 
        /// This routine internally handles the 'look-up' for the journal transactions, and has the added benefit of being the method for reversing 
        /// transactions in a manner that honours the revelsal context of the operation tree. 
        /// 
        /// Why IJournalLine.UpdateBalances()
        /// This method is used when reversing transactions, and also headers and lines.  
        /// 
        /// When reversing master transactions and lines, we need to update balances and also determine 
        /// what other objects previously positioned themselves against the line, that may need to 
        /// be updated as well.  Examples:
        /// * Tax lines:  When balances are updated on a tax line, we need to ensure that the balances
        ///   are updated within the tax code object as well, and if the CS settings are set to lock tax, then we actually need to
        ///   update the value of the tax rate. 
        /// * Job relation line:  When job balances are updated within a job, we need to ensure that 
        ///   the cached posting and relation objects are updated to reflect the change to the parent account networks.
        ///   
        /// These updates do not occur on zero amount lines, as we have determined that the only lines that require follow-on
        /// action are zero lines which have codes and are also non concurrent (allocation retentions, GRNI &amp; conversion only).        
        /// </summary>
        /// <param name="context">The business operation context</param>
        /// <param name="transaction">The journal transaction to be deleted</param>
        /// <param name="isSystemDelete">
        /// Flag to specify whether the deletion of the journal transaction is being executed as a "system process"
        /// As such, it will not be subject to the 13 period restriction
        /// </param>
        void DeleteTransaction(Tree<IBusinessOperation> context, IJournalTransaction transaction, bool isSystemDelete);

        /// <summary>
        /// Inserts a journal transaction to the database.
        /// </summary>
        /// <param name="context">The business operation context to use.</param>
        /// <param name="journalTransaction">The transaction that should be inserted.</param>
        /// <param name="postToAccounts">
        /// Flag to determine whether the tree should also post the transaction to accounts, i.e., perform 
        /// Account.UpdateBalance for each of the journal transaction lines.
        /// </param>
        Tree<IBusinessOperation> InsertTransaction(Tree<IBusinessOperation> context, IJournalTransaction journalTransaction, bool postToAccounts);

        /// <summary>
        /// This method is used to log the stock file audit trail entry, when a journal transaction is deleted and its associated line is associated with a job. 
        /// </summary>
        /// <param name="context">The Business Operation Tree context.</param>
        /// <param name="insertedTransaction">The inserted transaction.</param>
        /// <param name="deletedTransaction">The transaction being deleted.</param>
        /// <param name="isSystemDelete">Is system delete</param>
        /// <returns>
        /// A <see cref="IActivityLog"/> business operation identifier
        /// </returns>
        int? AuditJournalTransactionReversalDelete(Tree<IBusinessOperation> context, IJournalTransaction insertedTransaction, IJournalTransaction deletedTransaction, bool isSystemDelete);

        /// <summary>
        /// Writes the audit entry for creating or editing a journal transaction, comparing the
        /// inserted state with the deleted (previous) state. For a plain creation the deleted
        /// transaction would have no previous state. It returns the activity log operation id, or
        /// null.
        /// </summary>
        int? AuditJournalTransactionCreationEdit(Tree<IBusinessOperation> context, IJournalTransaction insertedTransaction, IJournalTransaction deletedTransaction);

        /// <summary>
        /// Creation method for a new journal transaction.
        /// </summary>
        /// <param name="context">The Business Operation Tree context.</param>
        /// <param name="journalType">The source journal type of the journal transaction.</param>
        /// <param name="dateOccurred">The journal transaction's date.</param>
        /// <returns>An IJournalTransaction type of object.</returns>
        IJournalTransaction GetNewJournalTransaction(Tree<IBusinessOperation> context, SourceJournalType journalType, DateTime dateOccurred);

        /// <summary>
        /// Returns a blank journal line for the caller to populate.
        /// </summary>
        IJournalLine GetNewJournalLine();

        /// <summary>
        /// Creates a populated journal line. The amount sign and the isCredit flag together
        /// determine the direction. amountForeign defaults to 0 and unitCount to null when no
        /// foreign currency or units apply.
        /// </summary>
        IJournalLine GetNewJournalLine(int accountId, decimal amount, bool isCredit, int? jobId, string description, decimal amountForeign = 0, decimal? unitCount = null);

        /// <summary>
        /// Same parameters as GetNewJournalLine, but the line is normalized: a negative debit
        /// becomes a positive credit, and the foreign amount is made positive.
        /// </summary>
        IJournalLine GetNewNormalizedJournalLine(int accountId, decimal amount, bool isCredit, int? jobId, string description, decimal amountForeign = 0, decimal? unitCount = null);

        /// <summary>
        /// This method will add a line to the transaction, pulling together lines whose accountId and isCredit are the same.
        /// </summary>
        /// <param name="journalTransaction">The journal transaction the line is added to.</param>
        /// <param name="journalLine">The journal line to add.</param>
        /// <param name="consolidateLines">Flag specifying whether the line should be consolidated with existing lines.</param>
        void ConsolidateLineIntoTransaction(IJournalTransaction journalTransaction, IJournalLine journalLine, bool consolidateLines = true);

        /// <summary>
        ///     Consolidates all lines in the provided journal transaction to remove any
        ///     surplus journal lines (i.e. turns debit-debit into debit or debit-credit into blank etc)
        /// </summary>
        /// <param name="journalTransaction">The journal transaction that is to be consolidated</param>
        void ConsolidateLinesInTransaction(IJournalTransaction journalTransaction);

        /// <summary>
        /// Consolidates the provided journal lines into the provided journal transaction
        /// </summary>
        /// <param name="transaction">The journal transaction in which journal linesshould be inserted</param>
        /// <param name="newLines">New sequence of journal lines that needs to be consolidated</param>
        /// <param name="consolidateLines">
        /// Flag specifying whether the journal lines should be consolidated in the transaction
        /// If the flag is false, the journal lines are added directly to the transaction without consolidation
        /// </param>
        void ConsolidateLinesIntoTransaction(IJournalTransaction transaction, IEnumerable<IJournalLine> newLines, bool consolidateLines = true);

        /// <summary>
        /// Same consolidation as ConsolidateLinesIntoTransaction, but it works on a bare list of
        /// lines instead of a transaction and mutates journalLines in place. When consolidateLines
        /// is false the new lines are appended unchanged.
        /// </summary>
        void ConsolidateLinesIntoJournalLines(IList<IJournalLine> journalLines, IEnumerable<IJournalLine> newLines, bool consolidateLines = true);

        /// <summary>
        /// Updates journal lines clear status.
        /// </summary>
        /// <param name="context">Business operation context.</param>
        /// <param name="journalLineIds">Ids of the journal lines to update.</param>
        /// <param name="status">Clear status (cleared flag: true/false)</param>
        void UpdateJournalLinesClearStatus(Tree<IBusinessOperation> context, int[] journalLineIds, bool status);
    }
}
