/*
 * Reply from the entitlements endpoint: a list of items, each with an id, a name, a status string
 * and a can-apply flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PayDirect
{
    [DataContract]
    public class PayDirectRegistrationStatusResponse
    {
        [DataMember(Name = "items")]
        public List<PayDirectRegistrationStatusResponseItem> Items;

        /// <summary>
        /// Objects created with new start with an empty list, which the mapper reads as
        /// Unregistered.
        /// </summary>
        public PayDirectRegistrationStatusResponse()
        {
            Items = new List<PayDirectRegistrationStatusResponseItem>();
        }        
    }

    [DataContract]
    public class PayDirectRegistrationStatusResponseItem
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "status")]
        public string Status { get; set; }

        [DataMember(Name = "can_apply")]
        public bool CanApply { get; set; }
    }
}
