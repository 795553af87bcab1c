/*
 * Reduces the service's item list to a single registration status on a dynamically created status
 * object.
 */
using System.Linq;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.MSuper;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PayDirect
{
    public class PayDirectRegistrationStatusMapper : IPayDirectRegistrationStatusMapper
    {
        public IPayDirectRegistrationStatus Map(PayDirectRegistrationStatusResponse response)
        {
            var registrationStatus = JalviBexDynamicType<IPayDirectRegistrationStatus>.NewInstance();

            registrationStatus.PayDirectRegistrationStatus = PayDirectRegistrationStatus.Unregistered;
            // All() is true on an empty list, so an empty list stays Unregistered. A list of
            // [NeverApplied, ServiceActive] becomes RegisteredButNoBankInformationProvided. Equals
            // is case-sensitive, and an item with a null Status throws NullReferenceException.
            if (!response.Items.All(item => item.Status.Equals(PayDirectRegistrationServiceResponseStatusTypes.NeverApplied)))
            {
                registrationStatus.PayDirectRegistrationStatus = PayDirectRegistrationStatus.RegisteredButNoBankInformationProvided;
            }

            return registrationStatus;
        }
    }
}
