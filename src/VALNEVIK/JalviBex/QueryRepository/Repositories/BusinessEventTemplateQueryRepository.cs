/*
 * Tells whether a business event template of one of the given template types uses an account in
 * the company file of the execution context.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class BusinessEventTemplateQueryRepository
    {
        public bool AreThereAnyLinkedBusinessTemplateTypeForAccount(IExecutionContext executionContext, int accountId, List<BusinessEventTemplateType> templateTypes)
        {
            // Both tests must hold on the same template, and an empty type list never matches, so
            // it gives false.
            return executionContext.CompanyFile.Query<IBusinessEventTemplate>()
                .Any(a => a.AccountId == accountId && templateTypes.Contains(a.TemplateType));
        }
    }
}
