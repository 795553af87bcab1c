/*
 * Hooks an event type into journal handling: each method gets the business operation tree as
 * context, the event, and the journal transactions for an insert, update, delete or preview.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// TIEvent is contravariant, so a handler written for a base business object type can serve a
    /// more derived event type.
    /// </summary>
    public interface IEventLifeCycle<in TIEvent> where TIEvent : class, IBusinessObject
    {
        /// <summary>
        /// An update receives two lists: the journals deleted and the journals recreated for the
        /// edited event.
        /// </summary>
        void OnUpdateEvent(Tree<IBusinessOperation> context, TIEvent editedEvent, IList<IJournalTransaction> deletedJournals, IList<IJournalTransaction> recreatedJournals);
        void OnDeleteEvent(Tree<IBusinessOperation> context, TIEvent eventToDelete, IList<IJournalTransaction> journalTransactions);
        void OnInsertEvent(Tree<IBusinessOperation> context, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions);
        /// <summary>
        /// Preview is the only hook that returns journal transactions; the others return nothing.
        /// </summary>
        IEnumerable<IJournalTransaction> OnPreviewJournal(Tree<IBusinessOperation> context, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions);
    }
}
