/*
 * Converts an integer availability code from a super service response into an availability status
 * object created through the dynamic type factory.
 */
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class LiveSuperServiceAvailabilityStatusMapper : ILiveSuperServiceAvailabilityStatusMapper
    {
        private const int UnavailableStatus = 0;
        private const int RegistrationOnlyStatus = 1;

        public ISuperServiceAvailabilityStatus Map(SuperServiceAvailabilityStatusResponse model)
        {
            ISuperServiceAvailabilityStatus serviceAvailabilityStatus = JalviBexDynamicType<ISuperServiceAvailabilityStatus>.NewInstance();
            switch (model.Code)
            {
                case UnavailableStatus:
                    serviceAvailabilityStatus.LiveSuperServiceAvailabilityStatus = LiveSuperServiceAvailabilityStatus.Unavailable;
                    break;
                case RegistrationOnlyStatus:
                    serviceAvailabilityStatus.LiveSuperServiceAvailabilityStatus = LiveSuperServiceAvailabilityStatus.RegistrationOnly;
                    break;
                // Any code other than 0 or 1, including negative or unknown codes, is reported as
                // fully available.
                default:
                    serviceAvailabilityStatus.LiveSuperServiceAvailabilityStatus = LiveSuperServiceAvailabilityStatus.FullyAvailable;
                    break;
            }
            return serviceAvailabilityStatus;
        }
    }
}
