using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class PurchaseQuoteLineTemplateQueryRepository
    {
        /// <summary>
        /// Whether a line template of one of the given types posts to the account.
        /// </summary>
        public bool HasLinkedAccount(IExecutionContext executionContext, int accountId, List<PurchaseQuoteLineTemplateType> templateTypes)
        {
            return executionContext.CompanyFile.Query<IPurchaseQuoteLineTemplate>()
                .Any(a => a.AccountId == accountId && templateTypes.Contains(a.TemplateType));
        }
    }
}
