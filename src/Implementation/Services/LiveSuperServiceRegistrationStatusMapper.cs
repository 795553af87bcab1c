/*
 * Converts a string registration status code from a super service response into a registration
 * status object created through the dynamic type factory.
 */
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.MPoweredServices.TransferDataModels;
using VALNEVIK.JalviBex.Dynamic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class LiveSuperServiceRegistrationStatusMapper : ILiveSuperServiceRegistrationStatusMapper
    {
        /// <summary>
        /// Codes are compared as exact strings, so a value such as " 1" or "01" does not match.
        /// </summary>
        private const string InProgressStatus = "1";
        private const string RegisteredStatus = "2";

        public ILiveServiceRegisterStatus Map(SuperServiceRegsitrationStatusResponse model)
        {
            ILiveServiceRegisterStatus serviceAvailabilityStatus = JalviBexDynamicType<ILiveServiceRegisterStatus>.NewInstance();
            switch (model.StatusCode)
            {
                case InProgressStatus:
                    serviceAvailabilityStatus.LiveSuperServiceRegisterStatus = LiveSuperServiceRegisterStatus.InProgress;
                    break;
                case RegisteredStatus:
                    serviceAvailabilityStatus.LiveSuperServiceRegisterStatus = LiveSuperServiceRegisterStatus.Registered;
                    break;
                // Any other value, including null, maps to not registered.
                default:
                    serviceAvailabilityStatus.LiveSuperServiceRegisterStatus = LiveSuperServiceRegisterStatus.NotRegistered;
                    break;
            }
            return serviceAvailabilityStatus;
        }
    }
}
