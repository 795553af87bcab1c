/*
 * Base class for transfer-style events that post a journal. Inserting an event builds at most one
 * journal transaction, taken from CreateJournalTransaction, and lets the registered life-cycle
 * visitors act on it. The transaction is then stored and audited, after which card information is
 * updated and the event's lines are processed.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public abstract class InventoryBaseTransferEventManagementService<TSAPIEvent, TEventLine>
        : BaseTransferEventService<TSAPIEvent>
            where TSAPIEvent : class, ISAPIBaseTransferEvent, IBusinessEventBase
            where TEventLine : class, IBusinessObjectLine
    {
        /// <summary>
        /// Visitor list shared by every insert on this instance; each visitor receives the event
        /// and its pending transactions.
        /// </summary>
        protected EventLifeCycleVisitorList<InventoryBaseTransferEventManagementService<TSAPIEvent, TEventLine>, TSAPIEvent>
            LifeCycleVisitorList =
                new EventLifeCycleVisitorList<InventoryBaseTransferEventManagementService<TSAPIEvent, TEventLine>,
                    TSAPIEvent>();

        protected override void OnInsertEvent(Tree<IBusinessOperation> context, TSAPIEvent eventToInsert)
        {
            List<IJournalTransaction> journalTransactions = GetTransactionsToBeCreatedForEvent(context, eventToInsert);

            // Visitors run before the journals are inserted, so anything they change in the shared
            // list or its transactions is what gets stored.
            LifeCycleVisitorList.OnInsertEvent(context, eventToInsert, journalTransactions);

            InsertJournals(eventToInsert, context, journalTransactions);

            // Auditing follows insertion, with one call per transaction in the list.
            journalTransactions.ForEach(jt => OnInsertAuditJournalTransaction(context, eventToInsert, jt, null));

            UpdateCardInformation(context, eventToInsert);

            ProcessLineCollection(eventToInsert);
        }

        protected List<IJournalTransaction> GetTransactionsToBeCreatedForEvent(Tree<IBusinessOperation> context, TSAPIEvent item)
        {
            var tran = CreateJournalTransaction(context, item);
            // A null transaction yields an empty list, so the insert, audit and visitor steps
            // simply do nothing for it instead of failing.
            return tran != null ? new List<IJournalTransaction> { tran } : new List<IJournalTransaction>();
        }
        protected void InsertJournals(TSAPIEvent item, Tree<IBusinessOperation> context,
          List<IJournalTransaction> journalTransactions)
        {
            foreach (IJournalTransaction journalTransaction in journalTransactions)
            {
                InsertJournalTransaction(context, item, journalTransaction);
            }
        }

        protected void InsertJournalTransaction(Tree<IBusinessOperation> context, TSAPIEvent accountingEvent,
         IJournalTransaction journalTransaction)
        {
            // An Id of 0 marks an event that has no identity yet, so the transaction references
            // the event object itself; otherwise it is linked by Id alone.
            if (accountingEvent.Id == 0)
            {
                journalTransaction.BusinessEvent = accountingEvent;
            }
            else
            {
                journalTransaction.BusinessEventId = accountingEvent.Id;
            }

            JournalServiceInstance.InsertTransaction(context, journalTransaction, true);
        }
    }
}
