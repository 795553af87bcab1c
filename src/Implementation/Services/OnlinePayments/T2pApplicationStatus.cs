/*
 * T2p application status with serialized strings; it shares ApplicationStatusType's first three
 * members but has no Draft or NeverApplied.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    [DataContract]
    public enum T2pApplicationStatus
    {
        [EnumMember(Value = "IN_REVIEW")]
        InReview,
        [EnumMember(Value = "DECLINED")]
        Declined,
        [EnumMember(Value = "VERIFIED")]
        Verified,
    }
}
