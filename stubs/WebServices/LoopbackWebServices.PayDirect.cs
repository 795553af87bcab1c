// Stand-in for the direct-payment (PayDirect) entitlements service, part of the loopback stand-in. A company
// file it holds nothing for has never applied; a request without a serial number is refused (400).
using System;
using System.Collections.Concurrent;

namespace VALNEVIK.Stubs.WebServices
{
    public partial class LoopbackWebServices
    {
        /// <summary>The resource a caller signs in for to use the PayDirect service.</summary>
        public const string PayDirectResource = "paydirect";

        /// <summary>The service's base URL (ends in "/").</summary>
        public string PayDirectUrl => BaseUrl + "paydirect/";

        /// <summary>A company file's (data-file guid) application state, e.g. "ApplicationPending"; absent: "NeverApplied".</summary>
        public ConcurrentDictionary<Guid, string> PayDirectApplications { get; } = new ConcurrentDictionary<Guid, string>();

        private void MapPayDirect()
        {
            Map("GET", "paydirect/api/entitlements", request =>
            {
                if (string.IsNullOrEmpty(request.QueryValue("serial_number")))
                {
                    return LoopbackResponse.Status(400);
                }

                var guid = request.QueryGuid("cdf_guid");
                var status = guid.HasValue && PayDirectApplications.TryGetValue(guid.Value, out var applied) ? applied : "NeverApplied";
                return LoopbackResponse.Json(new
                {
                    items = new[] { new { id = "paydirect", name = "PayDirect", status, can_apply = status == "NeverApplied" } }
                });
            }, PayDirectResource);
        }
    }
}
