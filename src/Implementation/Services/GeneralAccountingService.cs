/*
 * Handles general journal events. On insert and update it spreads rounding remainders over the
 * debit and credit lines separately and assigns a general-journal identifier when none is set. On
 * insert it also reschedules any schedules tied to the source template. Posting builds one journal
 * transaction from the business lines, then merges in the tax-component lines. Events that are
 * system events or included in a bank deposit are neither editable nor deletable. Reversal clones
 * an event with flipped sides, and bulk deletion queues child operations on the context tree in a
 * fixed order.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	using VALNEVIK.Huxley.BusinessLayer.Entities.Query;
	using VALNEVIK.Huxley.Utilities.Core;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using VALNEVIK.JalviBex.API;
	using VALNEVIK.JalviBex.API.DataContracts;
	using VALNEVIK.JalviBex.API.Entities;
	using VALNEVIK.JalviBex.API.Factories;
	using VALNEVIK.JalviBex.API.Repositories;
	using VALNEVIK.JalviBex.API.Services.Business;
	using VALNEVIK.JalviBex.BusinessLayer;
	using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.BusinessOperations.Generic;
    using VALNEVIK.JalviBex.Core.Utilities;
	using VALNEVIK.JalviBex.QueryRepository.Repositories;
	using VALNEVIK.JalviBex.QueryRepository.Repositories.Sql.Accounting;
	using VALNEVIK.JalviBex.QueryRepository.Utilities;
	using VALNEVIK.JalviBex.ValidationRules;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.JalviBex.Messages;
	using VALNEVIK.Huxley.API.JalviBex.Messages.DataContracts;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.API.Enums;
	using VALNEVIK.Huxley.API.Operations;
	using VALNEVIK.Huxley.API.Operations.Query;
	using VALNEVIK.Huxley.API.Projections;
	using VALNEVIK.Huxley.BusinessLayer.Configuration;
	using VALNEVIK.Huxley.BusinessLayer.Entities;
	using VALNEVIK.Huxley.BusinessLayer.Operations.Generic;
	using VALNEVIK.Huxley.BusinessLayer.Services;
    using VALNEVIK.Huxley.BusinessLayer.Services.Core;
    using VALNEVIK.Huxley.BusinessLayer.Utilities;
	using VALNEVIK.Huxley.BusinessOperations;
	using VALNEVIK.Huxley.Services.API.Contracts;
	using VALNEVIK.Huxley.Services.API.Events;
	using VALNEVIK.Huxley.API.JalviBex.Projections;
	using VALNEVIK.Huxley.API.JalviBex.Extensions;
	using VALNEVIK.Huxley.Utilities;
	using VALNEVIK.JalviBex.Dynamic;
    using System.Data;
    using System.Linq.Expressions;
    using VALNEVIK.JalviBex.BusinessLayer.Utilities;
    using VALNEVIK.JalviBex.QueryRepository.Repositories.Sql;
    using VALNEVIK.JalviBex.QueryRepository.Repositories.EventGeneration;
    using VALNEVIK.JalviBex.API.ReadModelRepositories.Projections;
    using VALNEVIK.JalviBex.BusinessOperations.Query;

	public class GeneralAccountingService : BusinessEventService<ISAPIGeneralAccountingEvent>
	{
		 /// <summary>
		 /// Fills EventId only when it is null or empty, so a value supplied by the caller or
		 /// already stored is kept. Each call that does assign a value advances the general-journal
		 /// sequence.
		 /// </summary>
		 private void AllocateNextEventId(Tree<IBusinessOperation> context, ISAPIGeneralAccountingEvent accountingEvent)
		{
			if (string.IsNullOrEmpty(accountingEvent.EventId))
			{
				IdentifierSequenceService service = new IdentifierSequenceService();
				accountingEvent.EventId = service.IncrementAndReturnFormattedValue(context, IdentifierSequenceEventType.GeneralJournal);
			}
		}

		/// <summary>
		/// Remainders are distributed and the identifier assigned before base.OnInsertEvent, so the
		/// base insert works with the final amounts and identifier. Schedules are touched only
		/// after the insert, and only for events created from a template.
		/// </summary>
		protected override void OnInsertEvent(Tree<IBusinessOperation> context, ISAPIGeneralAccountingEvent aggregateRoot)
		{
			DistributeRemainders(aggregateRoot);

			AllocateNextEventId(context, aggregateRoot);
			
			base.OnInsertEvent(context, aggregateRoot);

            if (aggregateRoot.SourceTemplateId != null)
            {
                UpdateSchedules(context, aggregateRoot.SourceTemplateId.Value, aggregateRoot.DateOccurred);
            }

		}
		/// <summary>
		/// Debits and credits are passed as separate groups so a remainder on one side is never
		/// moved to the other. Only lines whose concrete type is GeneralAccountingEventLine take
		/// part; other line types are skipped. The lazy query is enumerated once per side.
		/// </summary>
		private void DistributeRemainders(IGeneralAccountingEvent evt)
		{
			IEnumerable<GeneralAccountingEventLine> lines = evt.Lines.OfType<GeneralAccountingEventLine>();
			DistributeRemainderHelper.DistributeRemainders(lines.Where(x => !x.IsCredit), evt);
			DistributeRemainderHelper.DistributeRemainders(lines.Where(x => x.IsCredit), evt);
		}

		/// <summary>
		/// Establish if an accounting event is financially editable:
		/// Not system generated and not already deposited (if can be)
		/// </summary>
		public override bool EstablishIsFinanciallyEditable(Tree<IBusinessOperation> context, ISAPIGeneralAccountingEvent accountingEvent, bool? isIncludedInBankDeposit)
		{
			if (accountingEvent.IsSystem)
				return false;

			// When the caller supplies the deposit flag, it is used as given and the repository
			// lookup is skipped. A true flag makes the event non-editable. Only a null flag
			// triggers the query.
			if (isIncludedInBankDeposit.HasValue)
			{
				if (isIncludedInBankDeposit.Value)
					return false;
			}
			else
			{
				IExecutionContext executionContext = context.GetExecutionContext();
				if (new CashReceiptEventQueryRepository().IsIncludedInBankDeposit(executionContext, accountingEvent))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Establish if an accounting event is financially deletable:
		/// Not a system generated journal, not already deposited
		/// </summary>
		public override bool EstablishIsFinanciallyDeletable(Tree<IBusinessOperation> context, ISAPIGeneralAccountingEvent accountingEvent)
		{
			// System events are never deletable, whatever their deposit state.
			if (accountingEvent.IsSystem)
			{
				return false;
			}

			// A new event returns true without the deposit query. Unlike
			// EstablishIsFinanciallyEditable, there is no caller-supplied flag, so every saved
			// event triggers the repository lookup.
			if (accountingEvent.IsNew)
				return true;

			IExecutionContext executionContext = context.GetExecutionContext();
			if (new CashReceiptEventQueryRepository().IsIncludedInBankDeposit(executionContext, accountingEvent))
				return false;

			return true;
		}

		protected override IJournalTransaction CreateJournalTransaction(Tree<IBusinessOperation> context, ISAPIGeneralAccountingEvent generalAccountingEvent)
		{
			// Header fields are copied from the event first. Business lines go in with
			// consolidation off, while the tax lines added afterwards use consolidation on.
			var journalTransaction = CreateNewJournalTransaction(context, generalAccountingEvent, SourceJournalType.GeneralJournal);

			journalTransaction.Description = generalAccountingEvent.Memo;
			journalTransaction.EventIdentifier = generalAccountingEvent.EventId;
			journalTransaction.Is13Period = generalAccountingEvent.DateOccurredIs13Period;
			journalTransaction.ForeignCurrencyId = generalAccountingEvent.ForeignCurrencyId;
			journalTransaction.ForeignCurrencyCode = generalAccountingEvent.ForeignCurrencyCode;

			this.AddJournalLines(generalAccountingEvent, journalTransaction, false);

			// Called once, after every business and tax line has been added.
			journalTransaction.UpdateJournalParent();

			return journalTransaction;
		}

		private void AddJournalLines(ISAPIGeneralAccountingEvent generalAccountingEvent, IJournalTransaction journalTransaction, bool consolidate)
		{
			foreach (IGeneralAccountingEventLine row in generalAccountingEvent.Lines)
			{
				// Amount.Value throws when a line has no amount, while a missing foreign amount
				// becomes zero. A null journal line is skipped rather than added.
				var journalLine = CreateNewJournalLine(
				row.AccountId,
				row.JobId,
				row.Description,
				row.Amount.Value,
				row.IsCredit,
				row.AmountForeign.GetValueOrDefault(),
				row.UnitCount);

				if (journalLine != null)
				{
					JournalServiceInstance.ConsolidateLineIntoTransaction(
						journalTransaction,
						journalLine,
						consolidate);
				}
			}

			// Tax lines are added only after every business line is in the transaction.
			this.AddTaxComponentJournalLines(journalTransaction, generalAccountingEvent.Lines);
		}

		/// <summary>
		/// Routes each tax component's journal lines by component kind. Lines without a tax
		/// transaction or without an account produce nothing. Expensed and post-event components
		/// are merged straight into the transaction. Any other component is gathered in
		/// taxComponentLines and merged only among those lines. That list is appended as a block at
		/// the end, so its lines are never merged with lines already in the transaction.
		/// </summary>
		private void AddTaxComponentJournalLines(IJournalTransaction journalTransaction, IEnumerable<IGeneralAccountingEventLine> businessLines)
		{
			var taxComponentLines = new List<IJournalLine>();

			foreach (var businessLine in businessLines.Where(x => x.TaxTransaction != null))
			{
				if (!businessLine.AccountId.HasValue)
					continue;

				foreach (var taxComponent in businessLine.TaxTransaction.Component)
				{
					var journalLines = this.CreateTaxComponentJournalLines(
						taxComponent,
						businessLine.IsCredit,
						string.Empty,
						null,
						businessLine.AccountId.Value);

					// Only expensed components carry the business line's job; post-event and other
					// components stay without a job.
					if (businessLine.JobId.HasValue && taxComponent is IExpensedComponent)
					{
						journalLines.ForEach(line => line.JobId = businessLine.JobId);

						this.JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, journalLines, true);
					}
					else if (taxComponent is IExpensedComponent || taxComponent is IPostEventComponent)
					{
						this.JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, journalLines, true);
					}
					else
					{
						this.JournalServiceInstance.ConsolidateLinesIntoJournalLines(taxComponentLines, journalLines, true);
					}
				}
			}

			journalTransaction.JournalLines.AddRange(taxComponentLines);
		}

		/// <summary>
		/// Queues deletion of related job transaction properties when the context holds them. The
		/// identifier is then assigned if still empty, and remainders are redistributed before the
		/// base update runs.
		/// </summary>
		protected override void OnUpdateEvent(Tree<IBusinessOperation> context, ISAPIGeneralAccountingEvent evt)
		{
			if (context.IsDefined(ScopedValues.RelatedJobIdTransactionIdsDelete))
			{
				// The scoped dictionary maps a related id to an event id, and only keys whose
				// value is this event's id are kept. For example, {5:10, 6:11, 7:10} with evt.Id
				// 10 gives [5, 7], and an empty result queues nothing.
				var relatedJobTransactionIdsToDelete = context.GetScopedValue<ScopedValues, IDictionary<int, int>>(ScopedValues.RelatedJobIdTransactionIdsDelete).Where(a => a.Value == evt.Id).Select(a => a.Key).ToArray();

				if (relatedJobTransactionIdsToDelete.Length > 0)
					context.AddChild(new DeleteEventPropertyByIdsOperation(relatedJobTransactionIdsToDelete));
			}

			AllocateNextEventId(context, evt);

			DistributeRemainders(evt);
			base.OnUpdateEvent(context, evt);
		}

		/// <summary>
		/// Builds a new, unsaved event that undoes the original. The clone's Id is zeroed and IsNew
		/// set on the event and every line, so it is stored as new records. A fresh UID and
		/// LastModified are given where supported.
		/// </summary>
		public override ISAPIGeneralAccountingEvent GetReversal(Tree<IBusinessOperation> context, ISAPIGeneralAccountingEvent originalEvent)
		{
			ISAPIGeneralAccountingEvent newEvent = (ISAPIGeneralAccountingEvent)ObjectCloner.CloneObject(originalEvent);
			((dynamic)newEvent).Id = 0;
			((dynamic)newEvent).IsNew = true;

			if (newEvent is IEntityUidSupport uidSupport)
			{
				uidSupport.UID = Guid.NewGuid();

				uidSupport.LastModified = DateUtility.NowForServices();
			}

			foreach (IGeneralAccountingEventLine line in newEvent.Lines)
			{
				((dynamic)line).Id = 0;
				((dynamic)line).IsNew = true;
			}

			// EventId is cleared first so AllocateNextEventId always takes a new sequence value
			// instead of keeping the original's.
			newEvent.EventId = null;
			AllocateNextEventId(context, newEvent);

			// For example, an original EventId of "17" yields "Reversal; 17; " followed by the
			// original date in the execution culture's short date format.
			newEvent.Memo = $"Reversal; {originalEvent.EventId}; {originalEvent.DateOccurred.ToString("d", context.GetExecutionContext().Culture.CultureInfo)}";
			// Every line's side is swapped, so each debit becomes a credit and each credit a
			// debit, with amounts unchanged.
			newEvent.Lines.ForEach(line => line.IsCredit = !line.IsCredit);
			newEvent.IsFinanciallyEditable = true;
			newEvent.IsFinanciallyDeletable = true;
			newEvent.ReversalBusinessEventId = originalEvent.Id;
			newEvent.ReversedGeneralAccountingEventId = originalEvent.Id;
			newEvent.IsDeposited = false;

			return newEvent;
		}

		/// <summary>
		/// Runs the base delete for each event and clears reversal references to the deleted ids.
		/// It then tries to roll the general-journal sequence back, highest EventId first. Finally
		/// it queues child deletions in this order: event properties, tax components, event lines,
		/// tax transactions, then the aggregates themselves.
		/// </summary>
		public void DeleteItems(Tree<IBusinessOperation> context, List<IGeneralAccountingEvent> containerGeneralAccountingEventList)
		{
			containerGeneralAccountingEventList.ForEach(a => base.OnDeleteEvent(context, (ISAPIGeneralAccountingEvent)a));

			var ids = containerGeneralAccountingEventList.Select(a => a.Id).ToArray();

			this.RemoveReversalReferenceToEvent(context, ids);

			var i = new IdentifierSequenceService();

			foreach (IGeneralAccountingEvent ge in containerGeneralAccountingEventList.OrderByDescending(a => a.EventId).ToList())
			{
				i.SetSequenceValueIfEqualsLastNumber(context, IdentifierSequenceEventType.GeneralJournal, ge.EventId);
			}

			context.AddChild(new DeleteEventPropertyByBusinessEventIdsBusinessOperation(ids));

            List<int> taxTransactionIdList = new List<int>();

            containerGeneralAccountingEventList.ForEach(a =>
            {
                // The cast to the concrete GeneralAccountingEvent throws InvalidCastException for
                // any other implementation. Only lines with a tax transaction contribute ids.
                var taxTransactionIds = ((GeneralAccountingEvent)a).BusinessEventLine.Where(x => x.TaxTransactionId != null).Select(x => (int)x.TaxTransactionId).ToList();

                taxTransactionIdList.AddRange(taxTransactionIds);
            });
            
            context.AddChild(new DeleteTaxTransactionComponentByTaxTransactionIdsBusinessOperation(taxTransactionIdList.ToArray()));

            context.AddChild(new DeleteBusinessEventLineByBusinessEventIdsBusinessOperation(ids));

            context.AddChild(new DeleteTaxTransactionByRecordIdsBusinessOperation(taxTransactionIdList.ToArray()));

            context.AddChild(new BulkDeleteAggregateBusinessOperation<IGeneralAccountingEvent>(containerGeneralAccountingEventList));
		}

		/// <summary>
		/// Queues one operation covering all ids, using the Accrual event type as given.
		/// </summary>
		private void RemoveReversalReferenceToEvent(Tree<IBusinessOperation> context, int[] ids)
		{
			context.AddChild(new RemoveReversalReferenceForBusinessEventBusinessOperation(BusinessEventOfType.Accrual, ids));
		}

		/// <summary>
		/// Builds a minimal event from a projection with only the record id, date, EventId,
		/// reversal id and each line's tax transaction id set. Every other field keeps whatever
		/// NewInstance gives it.
		/// </summary>
		public static IGeneralAccountingEvent MapToGeneralAccountingEvent(IBusinessEventProjection businessEventProjection)
		{
			GeneralAccountingEvent generalAccountingEvent = JalviBexDynamicType<GeneralAccountingEvent>.NewInstance();

			generalAccountingEvent.RecordID = businessEventProjection.Id;
			generalAccountingEvent.DateOccurred = businessEventProjection.DateOccurred;
			generalAccountingEvent.EventId = businessEventProjection.EventId;
			generalAccountingEvent.ReversalBusinessEventId = businessEventProjection.ReversalBusinessEventId;

			foreach (var eventLine in businessEventProjection.EventLines)
			{
				var generalAccountingEventLine = JalviBexDynamicType<GeneralAccountingEventLine>.NewInstance();

				generalAccountingEventLine.TaxTransactionId = eventLine.TaxTransactionId;

				generalAccountingEvent.BusinessEventLine.Add(generalAccountingEventLine);
			}

			return generalAccountingEvent;
		}

        /// <summary>
        /// Reads a template-id-to-schedules dictionary stored on the context. When the dictionary
        /// is absent or lacks the template, nothing happens. Otherwise each schedule is rescheduled
        /// from the event date and queued as an update operation.
        /// </summary>
        private void UpdateSchedules(Tree<IBusinessOperation> context, int templateId, DateTime? dateOccurred)
        {
            IDictionary<int, IEnumerable<IScheduleProjection>> scheduleDictionary = context.GetScheduleDictionary();

            if (scheduleDictionary == null || !scheduleDictionary.ContainsKey(templateId))
            {
                return;
            }

            ScheduleService scheduleService = new ScheduleService();

            foreach (IScheduleProjection schedule in scheduleDictionary[templateId])
            {
                var schedulePayload = scheduleService.PerformReschedule(schedule, dateOccurred);
                context.AddChild(new ScheduleUpdateBusinessOperation(schedulePayload));
            }
        }

	}
}
