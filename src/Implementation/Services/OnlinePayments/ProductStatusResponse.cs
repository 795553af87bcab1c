/*
 * Data contract for the product status payload in which every member is nullable, so an absent
 * field stays null. OnlinePaymentSettingsMapper supplies the fallbacks: NotAvailable for the
 * status, true for OipMerchantDefault and NotApplied for the surcharge. It also treats null
 * eligibility as not eligible.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    [DataContract]
    public class ProductStatusResponse
    {
        [DataMember(Name = "productStatus")]
        public ProductStatusType? ProductStatus { get; set; }
        
        [DataMember(Name = "hasOipEligibility")]
        public bool? HasOipEligibility { get; set; }
        
        [DataMember(Name = "merchantToggle")]
        public bool? MerchantToggle { get; set; }

        [DataMember(Name = "oipBpayMerchantDefault")]
        public bool? OipBpayMerchantDefault { get; set; }
        
        [DataMember(Name = "oipMerchantDefault")]
        public bool? OipMerchantDefault { get; set; }
        
        [DataMember(Name = "surchargeDefault")]
        public bool? SurchargeDefault { get; set; }
    }
}
