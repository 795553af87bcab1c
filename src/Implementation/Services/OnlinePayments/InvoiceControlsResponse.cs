/*
 * Pairs an InvoiceControls set with an id, an FsClientId, a status and a status reason; every
 * member may be absent, and CanBeNull marks FsClientId and Controls as possibly null for
 * annotation-aware tools.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    public class InvoiceControlsResponse
    {
        [DataMember(Name = "id")]
        public Guid? Id { get; set; }

        [DataMember(Name = "fsClientId")]
        [CanBeNull]
        public string FsClientId { get; set; }

        [DataMember(Name = "status")]
        public InvoiceControlsStatus? Status { get; set; }

        [DataMember(Name = "statusReason")]
        public InvoiceControlsStatusReason? StatusReason { get; set; }

        [DataMember(Name = "controls")]
        [CanBeNull]
        public InvoiceControls Controls { get; set; }
    }
}
