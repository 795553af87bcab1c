// Stand-in for the mail/document service (Popeye), part of the loopback stand-in. It keeps the e-mails it is
// sent and answers the sent-e-mail log, online invoice links and pay-bill-online data from them; it hands out
// upload credentials. Every call must carry the developer key.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using VALNEVIK.Popeye.SDK.Contracts;
using VALNEVIK.Popeye.SDK.Services;
using VALNEVIK.Popeye.SDK.Services.Models;

namespace VALNEVIK.Stubs.WebServices
{
    public partial class LoopbackWebServices
    {
        /// <summary>The developer key the service accepts.</summary>
        public const string PopeyeApiDeveloperKey = "loopback-popeye";

        /// <summary>The service's base URL (ends in "/").</summary>
        public string PopeyeUrl => BaseUrl + "popeye/";

        /// <summary>Company files, invoices or documents (by id) whose calls answer this status instead, as in an outage.</summary>
        public ConcurrentDictionary<string, int> PopeyeOutages { get; } = new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private readonly ConcurrentQueue<RequestDetails> _popeyeSent = new ConcurrentQueue<RequestDetails>();

        private void MapPopeye()
        {
            Map("POST", "popeye/emails", request => PopeyeGuard(request, string.Empty, SendEmail));
            Map("GET", "popeye/companies/{company}/emails", request => PopeyeGuard(request, request.RouteValues["company"], GetSentEmails));
            Map("GET", "popeye/companies/{company}/invoices/{invoice}", request => PopeyeGuard(request, request.RouteValues["invoice"], GetOnlineInvoice));
            Map("GET", "popeye/documents/{document}/paybillonline", request => PopeyeGuard(request, request.RouteValues["document"], GetPayBillOnlineData));
            Map("GET", "popeye/companies/{company}/uploadcredential", request => PopeyeGuard(request, request.RouteValues["company"], GetUploadCredential));
        }

        private LoopbackResponse PopeyeGuard(LoopbackRequest request, string id, Func<LoopbackRequest, LoopbackResponse> handler)
        {
            if (request.Headers.GetValueOrDefault(PopeyeClient.ApiKeyHeader) != PopeyeApiDeveloperKey)
            {
                return LoopbackResponse.Status(401);
            }

            return PopeyeOutages.TryGetValue(id, out var statusCode) ? LoopbackResponse.Status(statusCode) : handler(request);
        }

        private LoopbackResponse SendEmail(LoopbackRequest request)
        {
            var email = JsonConvert.DeserializeObject<EmailRequest>(request.Body);
            var id = Guid.NewGuid();
            _popeyeSent.Enqueue(new RequestDetails
            {
                SentDate = DateTime.UtcNow,
                ViewUri = $"{PopeyeUrl}emails/{id}",
                Destinations = email.Body.To.Select(a => new Destination { Email = a.Email, DeliveryStatus = "Delivered" }).ToArray(),
                Request = email.Body
            });
            return LoopbackResponse.Json(new { id });
        }

        /// <summary>The company's e-mails sent between from and to; 404 for a company that never sent one.</summary>
        private LoopbackResponse GetSentEmails(LoopbackRequest request)
        {
            var company = request.RouteValues["company"];
            var from = DateTime.Parse(request.QueryValue("from"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            var to = DateTime.Parse(request.QueryValue("to"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
            var sent = _popeyeSent.Where(a => IsOfCompany(a, company)).ToList();
            if (sent.Count == 0)
            {
                return LoopbackResponse.Status(404);
            }

            return LoopbackResponse.Json(new SentEmailListResponse { Details = sent.Where(a => a.SentDate >= from && a.SentDate <= to).ToList() });
        }

        private LoopbackResponse GetOnlineInvoice(LoopbackRequest request)
        {
            var invoice = FindSentInvoice(request.RouteValues["invoice"], request.RouteValues["company"]);
            return invoice == null
                ? LoopbackResponse.Status(404)
                : LoopbackResponse.Json(new OnlineInvoiceResponse { PrivateUrl = OnlineInvoiceUrl(invoice) });
        }

        private LoopbackResponse GetPayBillOnlineData(LoopbackRequest request)
        {
            var invoice = FindSentInvoice(request.RouteValues["document"], null);
            return invoice == null
                ? LoopbackResponse.Status(404)
                : LoopbackResponse.Json(new PayBillOnlineDataResponse
                {
                    Label = "Pay now",
                    Url = OnlineInvoiceUrl(invoice) + "/pay",
                    MessageTitle = invoice.Request.Subject,
                    MessageContent = $"{invoice.Request.From.Name} sent invoice {invoice.Request.MetaData.Document.DocumentNumber}."
                });
        }

        private LoopbackResponse GetUploadCredential(LoopbackRequest request)
        {
            var company = request.RouteValues["company"];
            return LoopbackResponse.Json(new UploadCredentialResponse
            {
                AccessKeyId = "AK" + Guid.NewGuid().ToString("N").Substring(0, 18).ToUpperInvariant(),
                SecretAccessKey = Guid.NewGuid().ToString("N"),
                SessionToken = Guid.NewGuid().ToString("N"),
                Region = "ap-southeast-2",
                Bucket = "popeye-attachments",
                Path = $"companies/{company}/attachments/",
                Expires = DateTime.UtcNow.AddHours(1),
                UploadPassword = Guid.NewGuid().ToString("N")
            });
        }

        private static bool IsOfCompany(RequestDetails sent, string company) =>
            string.Equals(sent.Request.MetaData?.Company?.Uid, company, StringComparison.OrdinalIgnoreCase);

        /// <summary>The last invoice e-mail sent for the document (of the company, when one is given).</summary>
        private RequestDetails FindSentInvoice(string documentUid, string company) =>
            _popeyeSent.LastOrDefault(a => a.Request.MetaData?.Document?.DocumentType == ResourceType.Invoice
                && string.Equals(a.Request.MetaData.Document.DocumentUid, documentUid, StringComparison.OrdinalIgnoreCase)
                && (company == null || IsOfCompany(a, company)));

        private string OnlineInvoiceUrl(RequestDetails invoice) => $"{PopeyeUrl}invoices/{invoice.Request.MetaData.Document.DocumentUid}";
    }
}
