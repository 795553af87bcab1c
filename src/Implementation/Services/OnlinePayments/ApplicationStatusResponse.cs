/*
 * Data contract holding the applicationStatus value that OnlinePaymentSettingsMapper reads when
 * deciding the registration status.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    [DataContract]
    public class ApplicationStatusResponse
    {
        [DataMember(Name = "applicationStatus")]
        public ApplicationStatusType ApplicationStatus { get; set; }
    }
}
