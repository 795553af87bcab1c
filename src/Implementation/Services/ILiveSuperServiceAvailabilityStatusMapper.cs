/*
 * Turns a super service availability status response into an ISuperServiceAvailabilityStatus
 * result.
 */
using VALNEVIK.Huxley.API.MSuper;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface ILiveSuperServiceAvailabilityStatusMapper
    {
        ISuperServiceAvailabilityStatus Map(SuperServiceAvailabilityStatusResponse model);
    }
}
