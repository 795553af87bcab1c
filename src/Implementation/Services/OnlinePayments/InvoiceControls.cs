/*
 * Holds one set of invoice controls: the sharing, export, offline-payment and
 * unverified-bank-account flags, the grace-period end date, durations and stage, and a control
 * flow. Every property is nullable, so an absent value stays distinct from false, zero or an
 * enum's default member.
 */
using System;
using System.Runtime.Serialization;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    public class InvoiceControls
    {
        /// <summary>
        /// Each property carries a camel-case DataMember name, which serializers that honour these
        /// attributes use as its field name.
        /// </summary>
        [DataMember(Name = "shareLink")]
        public bool? ShareLink { get; set; }

        [DataMember(Name = "shareEmail")]
        public bool? ShareEmail { get; set; }

        [DataMember(Name = "exportPdf")]
        public bool? ExportPdf { get; set; }

        [DataMember(Name = "exportDownload")]
        public bool? ExportDownload { get; set; }

        [DataMember(Name = "offlinePayments")]
        public bool? OfflinePayments { get; set; }

        [DataMember(Name = "allowUnverifiedBankAccount")]
        public bool? AllowUnverifiedBankAccount { get; set; }

        [DataMember(Name = "gracePeriodEndDate")]
        public DateTime? GracePeriodEndDate { get; set; }

        [DataMember(Name = "gracePeriodInitialDuration")]
        public int? GracePeriodInitialDuration { get; set; }

        [DataMember(Name = "gracePeriodSubmissionDuration")]
        public int? GracePeriodSubmissionDuration { get; set; }

        [DataMember(Name = "gracePeriodStage")]
        public GracePeriodStage? GracePeriodStage { get; set; }

        [DataMember(Name = "controlFlow")]
        public ControlFlow? ControlFlow { get; set; }
    }
}
