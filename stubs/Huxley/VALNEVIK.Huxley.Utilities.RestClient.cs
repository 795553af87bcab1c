// Stand-in for the platform's REST client (VALNEVIK.Huxley.Utilities.RestClient), over HttpClient: requests are
// sent at once and their answers waited for with a time limit; an HTTP error status becomes a RestClientException
// whose message is the answer's body.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace VALNEVIK.Huxley.Utilities.RestClient
{
    public interface IHttpRestClient
    {
        Task<HttpResponseMessage> Post(string url, string payload, Action<StringDictionary> headers);

        /// <summary>As <see cref="Post"/>, the body typed JSON unless the headers type it.</summary>
        Task<HttpResponseMessage> PostJson(string url, string payload, Action<StringDictionary> headers);

        Task<HttpResponseMessage> Get(string url, Action<StringDictionary> headers);

        /// <summary>Posts JSON and returns the answer's body; an HTTP error status throws <see cref="RestClientException"/>.</summary>
        string PostAndGetResponseContent(string url, string payload, int timeoutSeconds);
    }

    /// <summary>An HTTP error answer: its status, reason phrase and body (the message).</summary>
    public class RestClientException : Exception
    {
        public RestClientException(int statusCode, string reason, string message)
            : base(message)
        {
            StatusCode = statusCode;
            Reason = reason;
        }

        public int StatusCode { get; }

        public string Reason { get; }
    }

    public class HttpRestClient : IHttpRestClient
    {
        private readonly HttpClient _httpClient;
        private readonly StringDictionary _defaultHeaders;

        /// <summary>An empty base address leaves every URL to be absolute.</summary>
        public HttpRestClient(string baseAddress)
            : this(baseAddress, null, null, null)
        {
        }

        /// <summary>Headers sent with every request, a client certificate and a proxy; each may be null.</summary>
        public HttpRestClient(string baseAddress, StringDictionary defaultHeaders, X509Certificate2 clientCertificate, IWebProxy proxy)
        {
            var handler = new HttpClientHandler();
            if (clientCertificate != null)
            {
                handler.ClientCertificates.Add(clientCertificate);
            }

            if (proxy != null)
            {
                handler.Proxy = proxy;
            }

            _httpClient = new HttpClient(handler);
            if (!string.IsNullOrEmpty(baseAddress))
            {
                _httpClient.BaseAddress = new Uri(baseAddress);
            }

            _defaultHeaders = defaultHeaders ?? new StringDictionary();
        }

        public Task<HttpResponseMessage> Post(string url, string payload, Action<StringDictionary> headers) =>
            Send(HttpMethod.Post, url, payload, null, headers);

        public Task<HttpResponseMessage> PostJson(string url, string payload, Action<StringDictionary> headers) =>
            Send(HttpMethod.Post, url, payload, "application/json", headers);

        public Task<HttpResponseMessage> Get(string url, Action<StringDictionary> headers) =>
            Send(HttpMethod.Get, url, null, null, headers);

        public string PostAndGetResponseContent(string url, string payload, int timeoutSeconds)
        {
            using (var response = Send(HttpMethod.Post, url, payload, "application/json", null).WaitForResponseAndEnsureSuccess(TimeSpan.FromSeconds(timeoutSeconds)))
            {
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }

        private Task<HttpResponseMessage> Send(HttpMethod method, string url, string payload, string contentType, Action<StringDictionary> addHeaders)
        {
            var headers = new StringDictionary();
            foreach (DictionaryEntry header in _defaultHeaders)
            {
                headers[(string)header.Key] = (string)header.Value;
            }

            addHeaders?.Invoke(headers);
            var request = new HttpRequestMessage(method, url);
            if (payload != null)
            {
                request.Content = new StringContent(payload, Encoding.UTF8);
                request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(headers["Content-Type"] ?? contentType ?? "text/plain");
            }

            foreach (DictionaryEntry header in headers)
            {
                if (!string.Equals((string)header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    request.Headers.TryAddWithoutValidation((string)header.Key, (string)header.Value);
                }
            }

            return _httpClient.SendAsync(request);
        }
    }

    public static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// The answer, once it has come within <paramref name="timeout"/> (else <see cref="TimeoutException"/>); an
        /// HTTP error status throws <see cref="RestClientException"/> with the answer's body.
        /// </summary>
        public static HttpResponseMessage WaitForResponseAndEnsureSuccess(this Task<HttpResponseMessage> responseTask, TimeSpan timeout)
        {
            var response = responseTask.WaitAsync(timeout).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode)
            {
                var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                throw new RestClientException((int)response.StatusCode, response.ReasonPhrase, body);
            }

            return response;
        }

        /// <summary>As <see cref="WaitForResponseAndEnsureSuccess"/>, then the body read as JSON.</summary>
        public static T WaitForResponseAndDeserializeAsJson<T>(this Task<HttpResponseMessage> responseTask, TimeSpan timeout)
        {
            using (var response = responseTask.WaitForResponseAndEnsureSuccess(timeout))
            {
                return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
            }
        }
    }
}
