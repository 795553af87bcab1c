/*
 * Base visitor for accounting events that move inventory. Inserting an event that passes
 * IsInventoryEvent asks the subclass for inventory transactions, using its reversal path when the
 * event names a reversed event and its insert path otherwise, and may then edit item history item
 * by item. Previewing makes the same choice for new events and uses the update path for existing
 * ones, then returns the journal list it was given. The protected helpers turn sale and system
 * COGS adjustment transactions into paired inventory and cost of goods journal lines and merge
 * them into a journal transaction through JournalService.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	using VALNEVIK.Huxley.BusinessLayer.API;
	using VALNEVIK.JalviBex.API;
	using VALNEVIK.JalviBex.API.Entities;
	using VALNEVIK.Huxley.API;
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.API.Entities.Lines;
	using VALNEVIK.Huxley.Services.API.Entities;
	using VALNEVIK.Huxley.Utilities;
	using Tree = VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation>;
	using System.Collections.Generic;
	using System;
	using System.Linq;

	abstract class InventoryEventLifeCycleVisitor<TEventInterface, TSAPIEventInterface, TEventLineInterface> : EventLifeCycleVisitor<TEventInterface, TSAPIEventInterface>
		where TEventInterface : class, IBusinessObject
		where TSAPIEventInterface : class, TEventInterface, ICloneable<TSAPIEventInterface>, IAggregateRoot
		where TEventLineInterface : class, IBusinessObjectLine
	{
		public enum EventAction
		{
			Insert,
			Update,
			Delete,
			Reverse,
		}

		/// <summary>
		/// Gates both insert and preview: false makes insert a no-op and makes preview return the
		/// journals untouched.
		/// </summary>
		protected abstract bool IsInventoryEvent(TEventInterface accountingEvent);

		protected abstract IEnumerable<ISAPIInventoryTransaction> InsertInventoryTransactionsForEvent(Tree context, TEventInterface accountingEvent, IList<IJournalTransaction> journalTransactions);

		protected virtual IEnumerable<ISAPIInventoryTransaction> ReverseInventoryTransactionsForEvent(Tree context, TEventInterface accountingEvent, IList<IJournalTransaction> journalTransactions)
		{
			throw new NotImplementedException("InventoryEventLifeCycleVisitor.ReverseInventoryTransactionsForEvent");
		}

		protected virtual IEnumerable<ISAPIInventoryTransaction> UpdateInventoryTransactionsForEvent(
			Tree context,
			TEventInterface accountingEvent,
			IList<IJournalTransaction> journalTransactions)
		{
			throw new NotImplementedException("InventoryEventLifeCycleVisitor.UpdateInventoryTransactionsForEvent");
		}

		/// <summary>
		/// Insert runs in a fixed order: gate on IsInventoryEvent, run the base hook, build the
		/// inventory transactions, then hand them to the item history update.
		/// </summary>
		public sealed override void OnInsertEvent(Tree context, TEventInterface eventToInsert, IList<IJournalTransaction> journalTransactions)
		{
			if (!this.IsInventoryEvent(eventToInsert))
			{
				return;
			}

			base.OnInsertEvent(context, eventToInsert, journalTransactions);

			var inventoryTransactions = this.GetAssociatedInventoryTransactions(context, eventToInsert, journalTransactions);

			this.UpdateItemHistoryForInsertedOrUpdatedEvent(context, eventToInsert, inventoryTransactions);
		}

		private IEnumerable<ISAPIInventoryTransaction> GetAssociatedInventoryTransactions(Tree context, TEventInterface eventToInsert, IList<IJournalTransaction> journalTransactions)
		{
			// The event must implement IBaseInventoryBasedEvent or the cast throws; a set
			// InventoryReversalBusinessEventId selects the reversal path, and otherwise the insert
			// path is used.
			return (((IBaseInventoryBasedEvent)eventToInsert).InventoryReversalBusinessEventId.HasValue
				? this.ReverseInventoryTransactionsForEvent(context, eventToInsert, journalTransactions)
				: this.InsertInventoryTransactionsForEvent(context, eventToInsert, journalTransactions)).ToListWithCheck();
		}

		public sealed override void OnDeleteEvent(Tree context, TEventInterface eventToDelete, IList<IJournalTransaction> journalTransactions)
		{
			throw new NotImplementedException("InventoryEventLifeCycleVisitor.OnDeleteEvent");
		}

		public sealed override void OnUpdateEvent(Tree context, TEventInterface editedEvent, IList<IJournalTransaction> deletedJournals, IList<IJournalTransaction> recreatedJournals)
		{
			throw new NotImplementedException("InventoryEventLifeCycleVisitor.OnUpdateEvent");
		}

		/// <summary>
		/// The transactions returned by the insert, reverse or update methods are discarded here,
		/// so any effect on the preview comes from changes those methods make to the journal list
		/// or the context.
		/// </summary>
		public override IEnumerable<IJournalTransaction> OnPreviewJournal(Tree context, TEventInterface eventToInsert, IList<IJournalTransaction> journalTransactions)
		{
			if (!this.IsInventoryEvent(eventToInsert))
			{
				return journalTransactions;
			}

			// A new event previews an insert or a reversal; an existing event previews an update.
			// The journal list is passed to the insert, reverse or update method and the same list is returned.
			if(eventToInsert.IsNew)
			{
				if(((IBaseInventoryBasedEvent)eventToInsert).InventoryReversalBusinessEventId.HasValue)
				{
					this.ReverseInventoryTransactionsForEvent(context, eventToInsert, journalTransactions);
				}
				else
				{
					this.InsertInventoryTransactionsForEvent(context, eventToInsert, journalTransactions);
				}
			}
			else
			{
				this.UpdateInventoryTransactionsForEvent(context, eventToInsert, journalTransactions);
			}

			return journalTransactions;
		}

		/// <summary>
		/// False by default, which makes UpdateItemHistoryForInsertedOrUpdatedEvent return without
		/// touching history; subclasses turn it on by overriding.
		/// </summary>
		protected virtual bool IsHistoryLineUpdateRequired
		{
			get { return false; }
		}

		protected virtual void EditHistoryForItemFromEventLinesForUpdate(Tree context, int itemId, TEventInterface accountingEvent, ICollection<TEventLineInterface> eventLine, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
		{
			
		}

		protected virtual void EditHistoryForItemFromEventLinesForDelete(Tree context, int itemId, TEventInterface accountingEvent, ICollection<TEventLineInterface> eventLine, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
		{
			
		}

		protected void UpdateItemHistoryForInsertedOrUpdatedEvent(Tree context, TEventInterface accountingEvent, IEnumerable<ISAPIInventoryTransaction> inventoryTransactions)
		{
			if(!IsHistoryLineUpdateRequired)
			{
				return;
			}

			// Lines without an ItemId are skipped and the rest are grouped per item: lines for
			// items 5, 5 and 7, plus one with no item, give two calls, item 5 with two lines and
			// item 7 with one. The event must implement IInventoryBasedEvent, and every grouped
			// line must be a TEventLineInterface, or the casts throw.
			foreach (var itemLineGroup in 	((IInventoryBasedEvent)accountingEvent).InventoryEventLines
				.Where(l => l.ItemId.HasValue)
				.GroupBy(l => l.ItemId.Value))
			{
				// The update variant is called on insert as well; the delete variant is not called
				// from here.
				this.EditHistoryForItemFromEventLinesForUpdate(context, itemLineGroup.Key, accountingEvent, itemLineGroup.Cast<TEventLineInterface>().ToList(), inventoryTransactions);
			}

		}

		protected virtual IEnumerable<ISAPIInventoryTransaction> DeleteInventoryTransactionsForEvent(Tree context, TEventInterface accountingEvent,
			IList<IJournalTransaction> journalTransactions)
		{
			// The reversal event should be handling this processing. Sub classes can also override to implement.
			throw new NotImplementedException("InventoryEventLifeCycleVisitor.DeleteInventoryTransactionsForEvent");
		}

		/// <summary>
		/// A missing account is allowed only for a zero amount, which yields null instead of a
		/// line. A negative amount is made positive and moved to the other side, so -12.50 as a
		/// debit becomes a 12.50 credit.
		/// </summary>
		protected IJournalLine CreateNewJournalLine(int? accountId, int? jobId, string description, decimal amount, bool isCredit)
		{
			if(accountId == null)
			{
				if(amount == 0)
				{
					return null;
				}

				throw new HuxleyDataException(ExceptionCodes.AccountRequired);
			}

			if(amount < 0)
			{
				amount = -amount;
				isCredit = !isCredit;
			}

			var journalService = new JournalService();
			return journalService.GetNewJournalLine(accountId.Value, amount, isCredit, jobId, description);
		}

		protected void AddCostOfGoodSoldJournalLinesToJournalTransaction(IList<IJournalTransaction> journalTransactions,  IEnumerable<ISAPIInventoryTransaction> transactionList, bool isSale)
		{
			// At most one journal transaction is accepted, and all cost lines are merged into the
			// first one.
			if(journalTransactions.Count > 1)
			{
				throw new NotImplementedException("Don't know how to cope with multiple journal transactions");
			}

			var journalLines = CreateCostOfGoodSoldJournalLines(transactionList);
			var journalTransaction = journalTransactions.FirstOrDefault();
			var journalService = new JournalService();
			journalService.ConsolidateLinesIntoTransaction(journalTransaction, journalLines, true);
		}

		/// <summary>
		/// Adds cost lines for a single inventory transaction, optionally giving the asset and cost
		/// of sales lines their own job ids; a transaction that is neither a sale nor a system COGS
		/// adjustment adds nothing.
		/// </summary>
		protected virtual void AddCostOfGoodSoldJournalLinesToJournalTransaction(IJournalTransaction journalTransaction, ISAPIInventoryTransaction inventoryTransaction, int? assestAccountJobId = null, int? cogsJobId = null)
		{
			if(!RequireCogsAdjustment(inventoryTransaction))
			{
				return;
			}

			var journalLines = new List<IJournalLine>();
			// The total is rounded to two places before it becomes a journal amount, so both lines
			// carry the same rounded value.
			var transactionAmount = inventoryTransaction.CalculateTotalAmount().Round(2);
			journalLines.AddRange(CreateAssetAndCogsJournalLines(inventoryTransaction.AssetAccountId, inventoryTransaction.CostOfSalesAccountId, transactionAmount, false, assestAccountJobId, cogsJobId));
			var journalService = new JournalService();
			journalService.ConsolidateLinesIntoTransaction(journalTransaction, journalLines, true);
		}

		private IEnumerable<IJournalLine> CreateCostOfGoodSoldJournalLines(IEnumerable<ISAPIInventoryTransaction> transactionList)
		{
			var cogsJournalLines = new List<IJournalLine>();
			// Each qualifying transaction contributes its own pair of lines, rounded separately;
			// combining them is left to ConsolidateLinesIntoTransaction.
			foreach (var line in transactionList.Where(RequireCogsAdjustment))
			{
				var lineAmount = line.CalculateTotalAmount().Round(2);
				cogsJournalLines.AddRange(CreateAssetAndCogsJournalLines(line.AssetAccountId, line.CostOfSalesAccountId, lineAmount, false));
			}

			return cogsJournalLines;
		}

		private static bool RequireCogsAdjustment(IInventoryTransaction transaction)
		{
			return transaction.InventoryTransactionType == InventoryTransactionTypes.Sale || transaction.IsSystemCogsAdjustment();
		}

		/// <summary>
		/// Creates two journal lines, one with the inventory account id and the other one with the cost of goods account on the opposite side,
		/// returns a list containing the two lines.
		/// </summary>
		/// <param name="inventoryAccountId">The account id of the inventory account</param>
		/// <param name="cogsAccountId">the account id of the cost of goods account</param>
		/// <param name="amount">The amount of decrease/increase in the amount</param>
		/// <returns>A list containing the inventory and cogs journal lines.</returns>
		protected IEnumerable<IJournalLine> CreateAssetAndCogsJournalLines(int? inventoryAccountId, int? cogsAccountId, decimal amount, bool isCredit, int? inventoryAccountJobId = null, int? cogAccountJobId = null)
		{
			var journalLines = new List<IJournalLine>();

			// A zero amount returns an empty list, so no zero-value lines are created and the
			// accounts are not checked. Otherwise the inventory line takes the given side and the
			// cost of goods line the opposite one: amount 40 with isCredit false debits inventory
			// 40 and credits cost of goods 40, while -40 reverses both sides.
			if (amount != 0)
			{
				IJournalLine journalLine = this.CreateNewJournalLine(inventoryAccountId, inventoryAccountJobId, string.Empty, amount, isCredit);
				journalLines.Add(journalLine);

				journalLine = this.CreateNewJournalLine(cogsAccountId, cogAccountJobId, string.Empty, amount, !isCredit);
				journalLines.Add(journalLine);
			}

			return journalLines;
		}
	}
}
