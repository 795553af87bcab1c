// Stand-in for the platform's web-service client (VALNEVIK.Huxley.Utilities.JalviBex.WebServices): JSON over
// HTTP with headers kept for every later call; an HTTP error status becomes a WebServiceException.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALNEVIK.Huxley.Utilities.JalviBex.WebServices
{
    public interface IWebServiceClient
    {
        T Get<T>(string url);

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
        T Deserialize<T>(string content);
    }

    /// <summary>Newtonsoft JSON; enums travel as their names or <c>EnumMember</c> values.</summary>
    public class JsonWebDataSerializer : IWebDataSerializer
    {
        private readonly JsonSerializerSettings _settings;

        public JsonWebDataSerializer(bool includeNullProperties)
        {
            _settings = new JsonSerializerSettings
            {
                NullValueHandling = includeNullProperties ? NullValueHandling.Include : NullValueHandling.Ignore,
                Converters = { new StringEnumConverter() }
            };
        }

        public T Deserialize<T>(string content) => JsonConvert.DeserializeObject<T>(content, _settings);
    }

    public class WebServiceException : Exception
    {
        public WebServiceException(int statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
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

        public T Get<T>(string url)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.ConnectionClose = !_settings.KeepAlive;
            foreach (var header in _headers)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            using (var response = _httpClient.Send(request))
            {
                var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    throw new WebServiceException((int)response.StatusCode, $"{(int)response.StatusCode} {response.ReasonPhrase}: {content}");
                }

                return _settings.Serializer.Deserialize<T>(content);
            }
        }
    }
}
