/*
 * Data contract for the T2p application status, whose nullable value maps to NA in the mapper when
 * it is null.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    [DataContract]
    public class T2pApplicationStatusResponse
    {
        [DataMember(Name = "applicationStatus")]
        public T2pApplicationStatus? ApplicationStatus { get; set; }
    }
}
