using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// The super clearing service's answer to a verified authorisation: the batch payment's status after it.
    /// </summary>
    [DataContract]
    public class MSuperVerifyAuthorisationResponse
    {
        [DataMember(Name = "status")]
        public BatchPaymentResponseStatus BatchPaymentStatus { get; set; }
    }
}
