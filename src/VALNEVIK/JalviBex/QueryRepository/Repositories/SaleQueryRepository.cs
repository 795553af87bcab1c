/*
 * Reports whether any sale event in the company file names the given card, scanning sales through
 * the execution context.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class SaleQueryRepository
    {
        public bool AreThereAnySalesForCard(IExecutionContext executionContext, int cardId)
        {
            return executionContext.CompanyFile.Query<ISaleEvent>().Any(a => a.CardId == cardId);
        }
    }
}
