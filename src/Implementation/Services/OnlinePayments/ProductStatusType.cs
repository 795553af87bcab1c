/*
 * Product availability states with serialized strings; NotAvailable comes first, so it is 0 and
 * the enum default.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    [DataContract]
    public enum ProductStatusType
    {
        [EnumMember(Value = "NOT_AVAILABLE")]
        NotAvailable,
        [EnumMember(Value = "ACTIVE")]
        Active,
        [EnumMember(Value = "INACTIVE")]
        Inactive,
    }
}
