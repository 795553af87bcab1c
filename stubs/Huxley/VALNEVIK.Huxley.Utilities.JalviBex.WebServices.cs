// Stand-in for the platform's web-service client (VALNEVIK.Huxley.Utilities.JalviBex.WebServices): JSON over
// HTTP with headers kept for every later call; an HTTP error status becomes a WebServiceException that keeps the
// answer's body.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALNEVIK.Huxley.Utilities.JalviBex.WebServices
{
    public interface IWebServiceClient
    {
        T Get<T>(string url);

        T Post<T>(string url, object body);

        T Put<T>(string url, object body);

        void SetHeader(string name, string value);
    }

    public interface IWebServiceClientSettings
    {
        bool AllowAutoRedirect { get; }
        bool KeepAlive { get; }
        IWebDataSerializer Serializer { get; }
        int Timeout { get; }
    }

    public class WebServiceClientSettings : IWebServiceClientSettings
    {
        public bool AllowAutoRedirect { get; set; }
        public bool KeepAlive { get; set; }
        public IWebDataSerializer Serializer { get; set; }

        /// <summary>Milliseconds; 0 leaves the default.</summary>
        public int Timeout { get; set; }
    }

    public interface IWebDataSerializer
    {
        string Serialize(object value);

        T Deserialize<T>(string content);
    }

    /// <summary>
    /// Newtonsoft JSON; enums travel as their names or <c>EnumMember</c> values, <c>DataMember</c> names are the
    /// JSON names.
    /// </summary>
    public class JsonWebDataSerializer : IWebDataSerializer
    {
        private readonly JsonSerializerSettings _settings;

        public JsonWebDataSerializer()
            : this(false)
        {
        }

        public JsonWebDataSerializer(bool includeNullProperties)
        {
            _settings = new JsonSerializerSettings
            {
                NullValueHandling = includeNullProperties ? NullValueHandling.Include : NullValueHandling.Ignore,
                Converters = { new StringEnumConverter() }
            };
        }

        public string Serialize(object value) => JsonConvert.SerializeObject(value, _settings);

        public T Deserialize<T>(string content) => JsonConvert.DeserializeObject<T>(content, _settings);
    }

    public class WebServiceException : Exception
    {
        public WebServiceException(int statusCode, string message, string contentBody)
            : base(message)
        {
            StatusCode = statusCode;
            ContentBody = contentBody;
        }

        public int StatusCode { get; }

        /// <summary>The body of the error answer.</summary>
        public string ContentBody { get; }
    }

    public class WebServiceClient : IWebServiceClient
    {
        private readonly HttpClient _httpClient;
        private readonly IWebServiceClientSettings _settings;
        private readonly ConcurrentDictionary<string, string> _headers = new ConcurrentDictionary<string, string>();

        public WebServiceClient(IWebServiceClientSettings settings)
        {
            _settings = settings;
            _httpClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = settings.AllowAutoRedirect });
            if (settings.Timeout > 0)
            {
                _httpClient.Timeout = TimeSpan.FromMilliseconds(settings.Timeout);
            }
        }

        /// <summary>The url followed by <c>?key=value&amp;...</c>, values escaped.</summary>
        public static string FormatUrlWithParameters(string url, List<Tuple<string, string>> parameters)
        {
            var query = string.Join("&", parameters.Select(a => a.Item1 + "=" + Uri.EscapeDataString(a.Item2 ?? string.Empty)));
            return query.Length == 0 ? url : url + "?" + query;
        }

        public void SetHeader(string name, string value) => _headers[name] = value;

        public T Get<T>(string url) => Send<T>(HttpMethod.Get, url, null);

        /// <summary>A null body sends no content.</summary>
        public T Post<T>(string url, object body) => Send<T>(HttpMethod.Post, url, body);

        public T Put<T>(string url, object body) => Send<T>(HttpMethod.Put, url, body);

        private T Send<T>(HttpMethod method, string url, object body)
        {
            var request = new HttpRequestMessage(method, url);
            request.Headers.ConnectionClose = !_settings.KeepAlive;
            foreach (var header in _headers)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            if (body != null)
            {
                request.Content = new StringContent(_settings.Serializer.Serialize(body), Encoding.UTF8, "application/json");
            }

            using (var response = _httpClient.Send(request))
            {
                var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    throw new WebServiceException((int)response.StatusCode, $"{(int)response.StatusCode} {response.ReasonPhrase}: {content}", content);
                }

                return _settings.Serializer.Deserialize<T>(content);
            }
        }
    }
}
