using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class CategoryQueryRepository
    {
        /// <summary>
        /// Whether a category other than <paramref name="recordId"/> already uses the identifier.
        /// </summary>
        public bool AnyCategoryIdentifierExists(IExecutionContext executionContext, int recordId, string identifier)
        {
            return executionContext.CompanyFile.Query<ISAPICategory>()
                .Any(a => a.Id != recordId && string.Equals(a.Identifier, identifier, StringComparison.OrdinalIgnoreCase));
        }
    }
}
