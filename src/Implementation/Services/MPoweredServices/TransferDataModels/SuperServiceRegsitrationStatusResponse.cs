/*
 * Data contract for a registration status response that maps status_code and status_text to plain
 * strings, so no code value is interpreted here.
 */
using System.Runtime.Serialization;
 
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.MPoweredServices.TransferDataModels
{
    [DataContract]
    public class SuperServiceRegsitrationStatusResponse
    {
        [DataMember(Name = "status_code")]
        public string StatusCode { get; set; }

        [DataMember(Name = "status_text")]
        public string StatusText { get; set; }
    }
}
