using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class CardQueryRepository
    {
        /// <summary>The bank account the supplier card is paid into, or null.</summary>
        public ISupplierBankingProjection GetSupplierBankDetails(IExecutionContext executionContext, int cardId)
        {
            return executionContext.CompanyFile.Query<ISupplierBankingProjection>().FirstOrDefault(a => a.CardId == cardId);
        }
    }
}
