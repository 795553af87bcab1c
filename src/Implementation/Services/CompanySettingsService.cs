/*
 * Builds a fresh company settings object from the settings projection read off the operation
 * context, copying SuperStatus across.
 */
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.QueryRepository.Integration;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class CompanySettingsService : BusinessObjectService<ICompanySettings>, ICompanySettingsService
    {
        public ICompanySettings GetCompanySettings(Tree<IBusinessOperation> context)
        {
            ICompanySettingsProjection companySettingsProjection =
                context.GetCompanySettings();

            // A new dynamic instance is returned rather than the projection itself; SuperStatus is
            // the only member set here, so the others keep whatever NewInstance gives them.
            ICompanySettings result = JalviBexDynamicType<ICompanySettings>.NewInstance();
            result.SuperStatus = companySettingsProjection.SuperStatus;
            return result;
        }
    }
}
