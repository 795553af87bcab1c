using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.JalviBex.QueryRepository
{
    public class SaleOrderLineTemplateQueryRepository
    {
        /// <summary>
        /// Whether a line template of one of the given types posts to the account.
        /// </summary>
        public bool HasLinkedAccount(IExecutionContext executionContext, int accountId, List<SaleOrderLineTemplateType> templateTypes)
        {
            return executionContext.CompanyFile.Query<ISaleOrderLineTemplate>()
                .Any(a => a.AccountId == accountId && templateTypes.Contains(a.TemplateType));
        }
    }
}
