/*
 * The business-object service contract for ICompanyDefaultForm, with no members of its own.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface ICompanyDefaultFormService : IBusinessObjectService<ICompanyDefaultForm>
    {
    }
}
