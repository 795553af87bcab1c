/*
 * Adds journal-transaction behaviour to the generic business-object service: a
 * previous-reconciled-date query, creation of new instances, and the insert and delete-or-update
 * hooks. The delete-or-update hook adds a child operation to the tree it is given instead of
 * acting at once, so the caller runs it later. The query uses a repository built for each call.
 */
using System;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.JalviBex.QueryRepository;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.API;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;



namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	public class JournalTransactionService : BusinessObjectService<IJournalTransaction>, IJournalTransactionService
	{
        public DateTime? GetPreviousReconciledDate(Tree<IBusinessOperation> context, Int32 accountId, DateTime currentReconciledDate)
        {
            // The execution context carried by the operation tree is what the repository query
            // runs against.
            var executionContext = context.GetExecutionContext();
            var repo = new JournalTransactionQueryRepository();
            return repo.GetPreviousReconciledDate(executionContext, accountId, currentReconciledDate);
        }

        /// <summary>
        /// Inserting a journal transaction adds no extra operations to the tree.
        /// </summary>
        protected override void OnInsertItem(Tree<IBusinessOperation> context, IJournalTransaction accountingEvent)
        {
        }
        public override IJournalTransaction GetNewItem()
        {
            return JalviBexDynamicType<IJournalTransaction>.NewInstance();
        }

        protected override Tree<IBusinessOperation> OnDeleteOrUpdateItem(Tree<IBusinessOperation> context, IJournalTransaction updatedAggregateRoot, IJournalTransaction deletedAggregateRoot)
        {
            // Marks the deleted root's Id as system-deleted.
            context.AddChild(new MarkTransactionJournalAsSystemDeletedBusinessOperation(deletedAggregateRoot.Id));
            return context;
        }
    }
}
