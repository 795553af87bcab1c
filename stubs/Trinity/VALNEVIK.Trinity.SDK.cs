// Stand-in for the cloud-document (Trinity) SDK's configuration (VALNEVIK.Trinity.SDK): the settings the linked-
// document operations carry to the document service.
using System.Net.Http;

namespace VALNEVIK.Trinity.SDK
{
    public interface ITrinityConfiguration
    {
        string ApiDeveloperKey { get; }
        string ApiBaseUrl { get; }
        int RetryCount { get; }
        int PageSize { get; }
    }

    public class TrinityConfiguration : ITrinityConfiguration
    {
        /// <param name="httpMessageHandler">The HTTP handler to send through; null for the default one (nothing is
        /// sent by this stand-in).</param>
        public TrinityConfiguration(string apiDeveloperKey, string apiBaseUrl, int retryCount, int pageSize, HttpMessageHandler httpMessageHandler)
        {
            ApiDeveloperKey = apiDeveloperKey;
            ApiBaseUrl = apiBaseUrl;
            RetryCount = retryCount;
            PageSize = pageSize;
        }

        public string ApiDeveloperKey { get; }
        public string ApiBaseUrl { get; }
        public int RetryCount { get; }
        public int PageSize { get; }
    }
}
