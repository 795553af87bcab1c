/*
 * Status of an online payments application, with the serialized strings given by EnumMember.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    [DataContract]
    public enum ApplicationStatusType
    {
        [EnumMember(Value = "IN_REVIEW")]
        InReview,
        [EnumMember(Value = "DECLINED")]
        Declined,
        [EnumMember(Value = "VERIFIED")]
        Verified,
        [EnumMember(Value = "DRAFT")]
        Draft,
        /// <summary>
        /// Without EnumMember, NeverApplied is not one of the data contract's serialized values.
        /// </summary>
        NeverApplied,
    }
}
