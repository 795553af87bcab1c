/*
 * The business-object service contract for ISAPIAccount, adding no members of its own.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IAccountService : IBusinessObjectService<ISAPIAccount>
    {
    }
}
