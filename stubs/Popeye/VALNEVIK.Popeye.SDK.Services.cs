// Stand-in for the mail/document service SDK's client (VALNEVIK.Popeye.SDK.Services): JSON over HTTP to the
// service at the configured base URL (here the loopback stand-in), the developer key in a header; an error
// status becomes a PopeyeServiceException.
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VALNEVIK.Popeye.SDK.Lib;
using VALNEVIK.Popeye.SDK.Services.Models;

namespace VALNEVIK.Popeye.SDK.Services
{
    public interface IPopeyeClient
    {
        SentEmailListResponse GetListOfSentEmails(Guid companyFileGuid, DateTime fromUtc, DateTime toUtc);

        OnlineInvoiceResponse GetOnlineInvoice(Guid companyFileGuid, string invoiceGuid);

        PayBillOnlineDataResponse GetPayBillOnlineData(string documentId);

        Task<UploadCredentialResponse> GetUploadCredentialAsync(string companyFileGuid);
    }

    public class PopeyeClient : IPopeyeClient
    {
        public const string ApiKeyHeader = "x-api-key";

        private static readonly HttpClient HttpClient = new HttpClient();

        private readonly PopeyeConfiguration _configuration;

        public PopeyeClient(PopeyeConfiguration configuration)
        {
            _configuration = configuration;
        }

        public SentEmailListResponse GetListOfSentEmails(Guid companyFileGuid, DateTime fromUtc, DateTime toUtc) =>
            Get<SentEmailListResponse>($"companies/{companyFileGuid}/emails?from={Escape(fromUtc)}&to={Escape(toUtc)}");

        public OnlineInvoiceResponse GetOnlineInvoice(Guid companyFileGuid, string invoiceGuid) =>
            Get<OnlineInvoiceResponse>($"companies/{companyFileGuid}/invoices/{Uri.EscapeDataString(invoiceGuid)}");

        public PayBillOnlineDataResponse GetPayBillOnlineData(string documentId) =>
            Get<PayBillOnlineDataResponse>($"documents/{Uri.EscapeDataString(documentId)}/paybillonline");

        public Task<UploadCredentialResponse> GetUploadCredentialAsync(string companyFileGuid) =>
            Task.Run(() => Get<UploadCredentialResponse>($"companies/{Uri.EscapeDataString(companyFileGuid)}/uploadcredential"));

        private static string Escape(DateTime value) => Uri.EscapeDataString(value.ToString("o", CultureInfo.InvariantCulture));

        private T Get<T>(string path)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, _configuration.ApiBaseUrl.TrimEnd('/') + "/" + path);
            request.Headers.Add(ApiKeyHeader, _configuration.ApiDeveloperKey);
            using (var response = HttpClient.Send(request))
            {
                var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    throw new PopeyeServiceException(response.StatusCode, $"{(int)response.StatusCode} {response.ReasonPhrase}: {content}");
                }

                return JsonConvert.DeserializeObject<T>(content);
            }
        }
    }
}
