/*
 * Queues card register activity updates as child operations of the caller's operation tree rather
 * than writing anything directly. Both methods build the same activity operation, keyed by card
 * and by the year and month of the supplied date.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.BusinessLayer.Operations;
using VALNEVIK.Huxley.IAPI.BusinessOperations.CoreBusinessOperations;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class CardRegisterService : ICardRegisterService
    {
        public void AddToRegister(Tree<IBusinessOperation> context, int cardId, DateTime transactionDate,
            decimal transactionAmount, decimal transactionAmountWithoutTaxAndFreight)
        {
            // Only the amount excluding tax and freight is recorded, bucketed by the transaction's
            // calendar year and month.
            context.AddChild(new CardRegisterUpdateActivityBusinessOperation(cardId,
                                                                    transactionDate.Year,
                                                                    transactionDate.Month,
                                                                    transactionAmountWithoutTaxAndFreight));
        }

        public void AddToActivity(Tree<IBusinessOperation> context, int cardId, DateTime transactionDate,
            decimal activityAmount)
        {
            // The sale service calls this for the salesperson's card, passing the sale total less
            // freight as the activity amount.
            context.AddChild(new CardRegisterUpdateActivityBusinessOperation(cardId,
                                                                    transactionDate.Year,
                                                                    transactionDate.Month,
                                                                    activityAmount));
        }
    }
}
