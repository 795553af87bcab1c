/*
 * Data contract for a registration status request whose only member serializes under the name
 * cfid.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.MPoweredServices.TransferDataModels
{
    [DataContract]
    public class SuperServiceRegsitrationStatusRequest
    {
        [DataMember(Name = "cfid")]
        public string Cfid{ get; set; }
    }
}
