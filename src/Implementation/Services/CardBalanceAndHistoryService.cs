namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
	using Tree=VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation>;
	using VALNEVIK.Huxley.API.Operations;
	using VALNEVIK.JalviBex.BusinessLayer.API.Services;
	using VALNEVIK.JalviBex.BusinessOperations;
	using VALNEVIK.Huxley.Services.API.EntityServices;

	public class CardBalanceAndHistoryService : ICardBalanceAndHistoryService
	{
		/// <summary>
		/// Updates the customer or supplier card value along with balance due
		/// </summary>
		/// <param name="cardId">Customer or supplier card Id</param>
		/// <param name="transactionAmount">Transaction amount, is the total value of sales or purchase values of a a customer or supplier card </param>
		public void UpdateCardBalance(Tree context, int cardId, int? foreignCurrencyId, decimal? transactionAmountForeign, System.DateTime transactionDate, decimal transactionAmount, decimal transactionAmountWithoutTaxAndFreight)
		{
			// The balance operation is always queued; the foreign-currency update is added as a
			// second child only when both the currency id and the foreign amount are present, so a
			// foreign id without an amount updates the base balance alone.
			context.AddChild(new CardBalanceAndHistoryUpdateBusinessOperation(cardId, transactionAmount, transactionAmountWithoutTaxAndFreight, transactionDate));
			if (foreignCurrencyId.HasValue && transactionAmountForeign.HasValue)
			{
				context.AddChild(new CardBalanceForeignUpdateBusinessOperation(cardId, foreignCurrencyId.Value, transactionAmountForeign.Value, transactionAmount));
			}
		}

		/// <summary>
		/// Updates the average days to pay of a Customer or Supplier Card by adding or removing one transaction and its days to pay
		/// </summary>
		public void UpdateAverageDaysToPay(Tree context, int cardId, int daysToPay, ClosedVoucherUpdateType closedSaleUpdate)
		{
			// Any value other than Decrement counts as an increment. Removing a transaction of 30
			// days gives a count change of -1 and a days change of -30, so the average stays
			// consistent with what was added.
			var numberOfTransactions = closedSaleUpdate == ClosedVoucherUpdateType.Decrement ? -1 : 1;
			// Balance amounts are zero and the dates are null here, so this operation changes only
			// the transaction count and the days-to-pay total.
			context.AddChild(new CardBalanceAndHistoryUpdateBusinessOperation(cardId, 0, 0, null, null, numberOfTransactions, daysToPay * numberOfTransactions));
		}
	}
}
