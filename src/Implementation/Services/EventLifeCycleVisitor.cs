/*
 * Base lifecycle visitor whose insert, update and delete hooks do nothing and whose preview hands
 * the journal list back unchanged, so a subclass overrides only the events it reacts to.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.JalviBex.API.Entities;
	using Tree = VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation>;
	using System.Collections.Generic;

	abstract class EventLifeCycleVisitor<TIEvent, TIntEvent> : IEventLifeCycle<TIEvent>
		where TIEvent : class, IBusinessObject
		where TIntEvent : class, TIEvent, ICloneable<TIntEvent>, IAggregateRoot
	{
		public virtual void OnUpdateEvent(Tree context, TIEvent editedEvent, IList<IJournalTransaction> deletedJournals, IList<IJournalTransaction> recreatedJournals)
		{
		}

		public virtual void OnDeleteEvent(Tree context, TIEvent eventToDelete, IList<IJournalTransaction> journalTransactions)
		{
		}

		public virtual void OnInsertEvent(Tree context, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions)
		{
		}

		/// <summary>
		/// Because the input list is returned as is, a visitor using this default adds every given
		/// journal to the combined preview built by EventLifeCycleVisitorList.
		/// </summary>
		public virtual IEnumerable<IJournalTransaction> OnPreviewJournal(Tree context, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions)
		{
			return journalTransactions;
		}
	}
}
