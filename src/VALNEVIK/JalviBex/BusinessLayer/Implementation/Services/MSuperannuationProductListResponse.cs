/*
 * Maps the super clearing service's product-list JSON through DataContract names: a super_products
 * array whose items carry super_fund_id, usi, name and abn, all read as strings.
 */
using System.Runtime.Serialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// The super clearing service's list of fund products.
    /// </summary>
    [DataContract]
    public class MSuperannuationProductListResponse
    {
        [DataMember(Name = "super_products")]
        public MSuperannuationProduct[] SuperannuationProductList { get; set; }
    }

    [DataContract]
    public class MSuperannuationProduct
    {
        [DataMember(Name = "super_fund_id")]
        public string SuperFundId { get; set; }

        /// <summary>
        /// The JSON field "usi" is read into SuperProductId.
        /// </summary>
        [DataMember(Name = "usi")]
        public string SuperProductId { get; set; }

        [DataMember(Name = "name")]
        public string SuperProductName { get; set; }

        [DataMember(Name = "abn")]
        public string Abn { get; set; }
    }
}
