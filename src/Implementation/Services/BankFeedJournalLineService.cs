/*
 * Serves bank feed journal lines. It looks them up by journal line id from data already loaded
 * into the operation tree, or by bank feed transaction id through a query repository. When a line
 * is deleted, its bank feed transaction's status is set back to processed before the base delete
 * handling runs.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class BankFeedJournalLineService : BusinessObjectService<ISAPIBankFeedJournalLine>, IBankFeedJournalLineService
    {
        /// <summary>
        /// A new repository is created for each instance of the service.
        /// </summary>
        private BankFeedJournalLineQueryRepository _repostory;

        public BankFeedJournalLineService()
        {
            _repostory = new BankFeedJournalLineQueryRepository();
        }

        public IEnumerable<ISAPIBankFeedJournalLine> GetItemsByJournalLines(Tree<IBusinessOperation> context, int[] journalLineIds)
        {
            // This returns an empty sequence whatever the arguments are.
            return Enumerable.Empty<ISAPIBankFeedJournalLine>();
        }

        public IEnumerable<ISAPIBankFeedJournalLine> GetItemsByJournalLineIds(Tree<IBusinessOperation> context, int[] journalLineIds)
        {
            // Only filter the lines when the full bank feed transactions were loaded
            if (context.IsDefined(ScopedValues.BankFeedFullTransactionsFromDb))
            {
                // This filters the lines already loaded in the context; no query is made. Contains
                // on the array scans it for every line, so the cost grows with the number of lines
                // times the number of ids.
                return context.GetAllBankFeedJournalLinesAndRelatedTables().Where(a => journalLineIds.Contains(a.JournalLine.Id));
            }
            return Enumerable.Empty<ISAPIBankFeedJournalLine>();
        }

        public IEnumerable<ISAPIBankFeedJournalLine> GetItemsByBankFeedTransactionId(Tree<IBusinessOperation> context, int[] bankFeedTransactionIds)
        {
            // Unlike the journal line lookup, this reads through the repository using the
            // execution context.
            return _repostory.GetBankFeedJournalLinesByBankFeedTransactionIds(context.GetExecutionContext(), bankFeedTransactionIds);
        }

        protected override IBusinessOperation DeleteItem(Tree<IBusinessOperation> context, ISAPIBankFeedJournalLine itemToDelete, out IEnumerable<IValidationResult> results, bool returnValidationWarnings)
        {
            // This passes straight through to the base delete.
            return base.DeleteItem(context, itemToDelete, out results, returnValidationWarnings);
        }

        protected override void OnDeleteItem(Tree<IBusinessOperation> context,
            ISAPIBankFeedJournalLine aggregateRoot)
        {
            // A new transaction service is created for each delete.
            var bankFeedTransactionService = new BankFeedTransactionService();
            //bank feed transaction is not part of the context, the context is the same as the bank transaction when deleting journal
            //so need to resume the processing status here
            bankFeedTransactionService.UpdateStatus(context, new[] {aggregateRoot.BankFeedTransactionId}, FeedTransactionStatus.Processed);
            // The status update is requested before the base delete handling runs.
            base.OnDeleteItem(context, aggregateRoot);
        }

    }
}
