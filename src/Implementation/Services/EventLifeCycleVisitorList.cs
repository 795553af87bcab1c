/*
 * Fans each lifecycle event out to a list of visitors, each registered against a service. Visitors
 * are called in registration order with the same arguments. Preview results are concatenated
 * rather than chained, so no visitor sees another's output.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	using VALNEVIK.JalviBex.BusinessLayer.API.Services;
	using VALNEVIK.JalviBex.API.Entities;
	using Tree = VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation>;
	using System.Collections.Generic;
	using VALNEVIK.Huxley.API.Core;

	public class EventLifeCycleVisitorList<TEventService, TIEvent> : IEventLifeCycle<TIEvent>
		where TEventService : class, IBusinessObjectService
		where TIEvent : class, IBusinessObject
	{
		/// <summary>
		/// Holds service and visitor pairs in insertion order; the same pair can be added more than
		/// once.
		/// </summary>
		private readonly List<KeyValuePair<TEventService, IEventLifeCycle<TIEvent>>> _visitors = new List<KeyValuePair<TEventService, IEventLifeCycle<TIEvent>>>();


		public void RegisterVisitorToService(IEventLifeCycle<TIEvent> visitor, TEventService service)
		{
			var item = new KeyValuePair<TEventService, IEventLifeCycle<TIEvent>>(service, visitor);
			this._visitors.Add(item);
		}

		/// <summary>
		/// A pair matches only when both the service and the visitor are equal, and only the first
		/// match is removed, so a pair registered twice needs two calls.
		/// </summary>
		public void DeregisterVisitorToService(IEventLifeCycle<TIEvent> visitor, TEventService service )
		{
			var item = new KeyValuePair<TEventService, IEventLifeCycle<TIEvent>>(service, visitor);

			if (this._visitors.Contains(item))
			{
				this._visitors.Remove(item);
			}
		}

		public int CountRegistered { get { return this._visitors.Count; } }

		/// <summary>
		/// The service half of each pair is not consulted here; every registered visitor receives
		/// the event.
		/// </summary>
		public void OnUpdateEvent(Tree context, TIEvent editedEvent, IList<IJournalTransaction> deletedJournals, IList<IJournalTransaction> recreatedJournals)
		{
			foreach (var visitor in this._visitors)
			{
				visitor.Value.OnUpdateEvent(context, editedEvent, deletedJournals, recreatedJournals);
			}
		}

		public void OnDeleteEvent(Tree context, TIEvent eventToDelete, IList<IJournalTransaction> journalTransactions)
		{
			foreach (var visitor in this._visitors)
			{
				visitor.Value.OnDeleteEvent(context, eventToDelete, journalTransactions);
			}
		}

		public void OnInsertEvent(Tree context, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions)
		{
			foreach (var visitor in this._visitors)
			{
				visitor.Value.OnInsertEvent(context, eventToInsert, journalTransactions);
			}
		}

		public IEnumerable<IJournalTransaction> OnPreviewJournal(Tree context, TIEvent eventToInsert, IList<IJournalTransaction> journalTransactions)
		{
			// The visitors' preview results are collected in registration order and returned
			// together.
			var result = new List<IJournalTransaction>();

			foreach(var visitor in _visitors)
			{
				// A visitor that returns its input adds the whole list again: two pass-through
				// visitors given three journals yield six entries.
				result.AddRange(visitor.Value.OnPreviewJournal(context, eventToInsert, journalTransactions));
			}

			return result;
		}
	}
}
