/*
 * Converts a super service registration status response model, referenced by its fully qualified
 * type name, into an ILiveServiceRegisterStatus result.
 */
using VALNEVIK.Huxley.API.MSuper;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface ILiveSuperServiceRegistrationStatusMapper
    {
        ILiveServiceRegisterStatus Map(VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.MPoweredServices.TransferDataModels.SuperServiceRegsitrationStatusResponse model);
    }
}
