/*
 * Reports whether any purchase event in the company file names the given card, scanning purchases
 * through the execution context.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class PurchaseQueryRepository
    {
        public bool AreThereAnyPurchasesForCard(IExecutionContext executionContext, int cardId)
        {
            return executionContext.CompanyFile.Query<IPurchaseEvent>().Any(a => a.CardId == cardId);
        }
    }
}
