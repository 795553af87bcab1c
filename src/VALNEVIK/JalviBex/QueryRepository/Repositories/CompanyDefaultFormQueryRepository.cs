using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class CompanyDefaultFormQueryRepository
    {
        /// <summary>
        /// Whether a default form other than <paramref name="recordId"/> is already set for the form type.
        /// </summary>
        public bool AnyCompanyDefaultFormFormTypeExists(IExecutionContext executionContext, int recordId, int formType)
        {
            return executionContext.CompanyFile.Query<ICompanyDefaultForm>()
                .Any(a => a.Id != recordId && (int)a.FormType == formType);
        }
    }
}
