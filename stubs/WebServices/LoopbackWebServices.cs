// Stand-in for the outside web services the code calls: one small HTTP server on 127.0.0.1 with a free port,
// started by the host (the example, a test). Each service keeps its routes and what it was sent in its own
// file (a part of this class) and is mapped in the constructor. The sign-in service is here: it hands out a
// token for a client id and resource; a route mapped with a resource answers 401 to any other bearer token.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;

namespace VALNEVIK.Stubs.WebServices
{
    public partial class LoopbackWebServices : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<Route> _routes = new List<Route>();
        private readonly ConcurrentDictionary<string, string> _tokenResources = new ConcurrentDictionary<string, string>();
        private volatile bool _closed;

        public LoopbackWebServices()
        {
            BaseUrl = StartOnFreePort();
            Map("POST", "idam/oauth2/token", SignIn);
            MapMerchantConfig();
            MapPayDirect();
            MapFeatureSwitch();
            MapSuperClearing();
            MapPopeye();
            MapStp();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>"http://127.0.0.1:{port}/".</summary>
        public string BaseUrl { get; }

        /// <summary>The sign-in authority (its token endpoint is {authority}/oauth2/token).</summary>
        public string SignInUrl => BaseUrl + "idam";

        /// <summary>
        /// Adds a route. Path segments written "{name}" match any one segment (see <see cref="LoopbackRequest.RouteValues"/>).
        /// With a resource, the request must carry a bearer token signed in for that resource.
        /// </summary>
        private void Map(string method, string path, Func<LoopbackRequest, LoopbackResponse> handler, string resource = null)
        {
            lock (_routes)
            {
                _routes.Add(new Route(method, path.Trim('/').Split('/'), handler, resource));
            }
        }

        public void Dispose()
        {
            _closed = true;
            _listener.Close();
        }

        /// <summary>
        /// Hands out a new token for any request and stores the form's resource with it, or an
        /// empty string when the form has none. It checks no client id, secret or grant type,
        /// unlike an OAuth 2.0 token endpoint, which authenticates the client. The stub never
        /// expires its tokens, and they stay valid until it is disposed.
        /// </summary>
        private LoopbackResponse SignIn(LoopbackRequest request)
        {
            var token = Guid.NewGuid().ToString("N");
            _tokenResources[token] = request.Form.TryGetValue("resource", out var resource) ? resource : string.Empty;
            return LoopbackResponse.Json(new { access_token = token, token_type = "Bearer" });
        }

        /// <summary>A route that throws answers 500 with the message.</summary>
        private static LoopbackResponse Handle(Route route, LoopbackRequest request)
        {
            try
            {
                return route.Handler(request);
            }
            catch (Exception exception)
            {
                return new LoopbackResponse { StatusCode = 500, Body = exception.Message };
            }
        }

        private string StartOnFreePort()
        {
            for (var attempt = 1; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var url = $"http://127.0.0.1:{port}/";
                try
                {
                    _listener.Prefixes.Add(url);
                    _listener.Start();
                    return url;
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                    _listener.Prefixes.Clear();
                }
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception) when (_closed)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        Answer(context);
                    }
                    catch (Exception)
                    {
                        // A dropped connection or a closed listener ends only this answer.
                    }
                });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = new LoopbackRequest(context.Request);
            var segments = request.Path.Split('/');
            Route route;
            lock (_routes)
            {
                route = _routes.FirstOrDefault(a => a.Matches(request.Method, segments, request.RouteValues));
            }

            var response = route == null
                ? LoopbackResponse.Status(404)
                : route.Resource != null && !(request.BearerToken != null && _tokenResources.TryGetValue(request.BearerToken, out var resource) && resource == route.Resource)
                    ? LoopbackResponse.Status(401)
                    : Handle(route, request);

            context.Response.StatusCode = response.StatusCode;
            if (response.Body != null)
            {
                var body = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(response.Body));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
            }

            context.Response.Close();
        }

        private class Route
        {
            private readonly string _method;
            private readonly string[] _segments;

            public Route(string method, string[] segments, Func<LoopbackRequest, LoopbackResponse> handler, string resource)
            {
                _method = method;
                _segments = segments;
                Handler = handler;
                Resource = resource;
            }

            public Func<LoopbackRequest, LoopbackResponse> Handler { get; }

            public string Resource { get; }

            public bool Matches(string method, string[] segments, Dictionary<string, string> routeValues)
            {
                if (method != _method || segments.Length != _segments.Length)
                {
                    return false;
                }

                var values = new Dictionary<string, string>();
                for (var i = 0; i < segments.Length; i++)
                {
                    if (_segments[i].StartsWith("{") && _segments[i].EndsWith("}"))
                    {
                        values[_segments[i].Trim('{', '}')] = Uri.UnescapeDataString(segments[i]);
                    }
                    else if (_segments[i] != segments[i])
                    {
                        return false;
                    }
                }

                foreach (var value in values)
                {
                    routeValues[value.Key] = value.Value;
                }

                return true;
            }
        }
    }

    /// <summary>A request as the routes see it.</summary>
    public class LoopbackRequest
    {
        internal LoopbackRequest(HttpListenerRequest request)
        {
            Method = request.HttpMethod;
            Path = request.Url.AbsolutePath.Trim('/');
            Query = request.QueryString.AllKeys.Where(a => a != null).ToDictionary(a => a, a => request.QueryString[a]);
            Headers = request.Headers.AllKeys.ToDictionary(a => a, a => request.Headers[a], StringComparer.OrdinalIgnoreCase);
            using (var reader = new StreamReader(request.InputStream))
            {
                Body = reader.ReadToEnd();
            }

            Form = request.ContentType?.StartsWith("application/x-www-form-urlencoded") == true
                ? Body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(a => a.Split('=', 2))
                    .ToDictionary(a => WebUtility.UrlDecode(a[0]), a => a.Length > 1 ? WebUtility.UrlDecode(a[1]) : string.Empty)
                : new Dictionary<string, string>();
            var authorization = Headers.TryGetValue("Authorization", out var header) ? header : null;
            BearerToken = authorization?.StartsWith("Bearer ") == true ? authorization.Substring("Bearer ".Length) : null;
        }

        public string Method { get; }

        /// <summary>The path without the leading and trailing "/".</summary>
        public string Path { get; }

        public Dictionary<string, string> Query { get; }

        public Dictionary<string, string> Headers { get; }

        public string Body { get; }

        public Dictionary<string, string> Form { get; }

        public string BearerToken { get; }

        /// <summary>The segments the route wrote as "{name}".</summary>
        public Dictionary<string, string> RouteValues { get; } = new Dictionary<string, string>();

        public string QueryValue(string key) => Query.TryGetValue(key, out var value) ? value : null;

        /// <summary>The query value read as a company-file guid, or null.</summary>
        public Guid? QueryGuid(string key) => Guid.TryParse(QueryValue(key), out var guid) ? guid : (Guid?)null;
    }

    /// <summary>A status and an optional body, sent as JSON.</summary>
    public class LoopbackResponse
    {
        public int StatusCode { get; internal set; }

        public object Body { get; internal set; }

        public static LoopbackResponse Json(object body) => new LoopbackResponse { StatusCode = 200, Body = body };

        public static LoopbackResponse Status(int statusCode) => new LoopbackResponse { StatusCode = statusCode };
    }
}
