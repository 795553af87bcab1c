// Stand-in for the merchant-config service (online-payment and tap-to-pay entitlements, invoice product
// controls), part of the loopback stand-in. A company file it holds nothing for has never applied.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace VALNEVIK.Stubs.WebServices
{
    public partial class LoopbackWebServices
    {
        /// <summary>The resource a caller signs in for to use the merchant-config service.</summary>
        public const string MerchantConfigResource = "merchant-config";

        /// <summary>The service's base URL (ends in "/").</summary>
        public string MerchantConfigUrl => BaseUrl + "merchant-config/";

        /// <summary>What the service holds per company file (its data-file guid); a test sets an entry to sign a file up.</summary>
        public ConcurrentDictionary<Guid, MerchantAccount> MerchantAccounts { get; } = new ConcurrentDictionary<Guid, MerchantAccount>();

        private void MapMerchantConfig()
        {
            Map("GET", "merchant-config/oip-entitlement/application", request =>
            {
                var status = FindMerchantAccount(request.QueryGuid("cdfGuid"))?.ApplicationStatus;
                return status == null ? LoopbackResponse.Status(404) : LoopbackResponse.Json(new { applicationStatus = status });
            }, MerchantConfigResource);

            Map("GET", "merchant-config/oip-product-entitlement", request =>
            {
                var account = FindMerchantAccount(request.QueryGuid("cdfGuid")) ?? new MerchantAccount();
                return LoopbackResponse.Json(new
                {
                    productStatus = account.ProductStatus,
                    hasOipEligibility = account.HasOipEligibility,
                    merchantToggle = account.MerchantToggle,
                    oipBpayMerchantDefault = account.OipBpayMerchantDefault,
                    oipMerchantDefault = account.OipMerchantDefault,
                    surchargeDefault = account.SurchargeDefault
                });
            }, MerchantConfigResource);

            Map("GET", "merchant-config/t2p-entitlement/application", request =>
            {
                var status = FindMerchantAccount(request.QueryGuid("cdfGuid"))?.T2pApplicationStatus;
                return status == null ? LoopbackResponse.Status(404) : LoopbackResponse.Json(new { applicationStatus = status });
            }, MerchantConfigResource);

            Map("GET", "merchant-config/api/v1/account/{cdfGuid}/product/{productId}/controls", request =>
            {
                var controls = Guid.TryParse(request.RouteValues["cdfGuid"], out var guid) ? FindMerchantAccount(guid)?.InvoiceControls : null;
                return controls == null ? LoopbackResponse.Status(404) : LoopbackResponse.Json(new { id = guid, controls });
            }, MerchantConfigResource);
        }

        private MerchantAccount FindMerchantAccount(Guid? dataFileGuid) =>
            dataFileGuid.HasValue && MerchantAccounts.TryGetValue(dataFileGuid.Value, out var account) ? account : null;
    }

    /// <summary>A company file's online-payment state at the merchant-config service, in its wire values.</summary>
    public class MerchantAccount
    {
        /// <summary>IN_REVIEW, DECLINED, VERIFIED or DRAFT; null: never applied (404).</summary>
        public string ApplicationStatus { get; set; }

        /// <summary>NOT_AVAILABLE, ACTIVE or INACTIVE.</summary>
        public string ProductStatus { get; set; } = "NOT_AVAILABLE";

        public bool? HasOipEligibility { get; set; }

        public bool? MerchantToggle { get; set; }

        public bool? OipBpayMerchantDefault { get; set; }

        public bool? OipMerchantDefault { get; set; }

        public bool? SurchargeDefault { get; set; }

        /// <summary>IN_REVIEW, DECLINED or VERIFIED; null: none (404).</summary>
        public string T2pApplicationStatus { get; set; }

        /// <summary>The invoice product's flags by wire name (shareLink, exportPdf, ...); null: none (404).</summary>
        public Dictionary<string, object> InvoiceControls { get; set; }
    }
}
