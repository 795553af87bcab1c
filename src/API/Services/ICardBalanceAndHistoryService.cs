using System;
using VALNEVIK.Huxley.API.Core.Exceptions;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Costing;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.Services.API.EntityServices;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary> Handles the management of all card related balances and history, updating the <see cref="ICardProjection"/> to be
	/// up-to-date. </summary>
	public interface ICardBalanceAndHistoryService
    {
        /// <summary>
        /// Updates the Average days to pay on the card.
        /// </summary>
        /// <param name="context">The Business Operation Tree context.</param>
        /// <param name="cardId">The id of the card.</param>
        /// <param name="daysToPay">The days to pay value to be accumulated into AverageDaysToPay.</param>
        /// <param name="closedSaleUpdate">Value defining adding or subtracting the days to pay.</param>
        void UpdateAverageDaysToPay(Tree<IBusinessOperation> context, int cardId, int daysToPay, ClosedVoucherUpdateType closedSaleUpdate);

        /// <summary>
        /// Updates the balances on the card.
        /// </summary>
        /// <param name="context">A business tree context, which contains an open transaction.</param>
        /// <param name="cardId">The id of the card.</param>
        /// <param name="foreignCurrencyId">The id of the card's currency. Null if there is no foreign currency involved.</param>
        /// <param name="transactionAmountForeign">
        /// The amount of the incoming transaction, in the foreign currency. Null if there is no foreign currency involved.
        /// Always positive.
        /// </param>
        /// <param name="transactionDate">The transaction date of the incoming transaction.</param>
        /// <param name="transactionAmount">
        /// The amount of the incoming transaction. Always positive.
        /// </param>
        /// <param name="transactionAmountWithoutTaxAndFreight">
        /// The amount of the incoming transaction without tax and freight. Always positive.
        /// </param>
        /// <exception cref="ValidationException">
        /// The exception thrown when the card could not be found.
        /// </exception>
        void UpdateCardBalance(Tree<IBusinessOperation> context, int cardId, int? foreignCurrencyId, decimal? transactionAmountForeign, DateTime transactionDate, decimal transactionAmount, decimal transactionAmountWithoutTaxAndFreight);
    }
}
