// Stand-in for the sign-in client (Valnevik.IdentityModel.Clients.LiveDirectory): a client-credentials token
// for a client id and resource, fetched from the authority's token endpoint (here the loopback stand-in).
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Valnevik.IdentityModel.Clients.LiveDirectory
{
    public interface IAuthenticationContext
    {
        AuthenticationResult AcquireToken(ClientCredential clientCredential, string resource);
    }

    public class ClientCredential
    {
        public ClientCredential(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string ClientId { get; }

        public string ClientSecret { get; }
    }

    public class AuthenticationResult
    {
        public AuthenticationResult(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }
    }

    public class AuthenticationContext : IAuthenticationContext
    {
        private static readonly HttpClient HttpClient = new HttpClient();
        private readonly string _authority;

        public AuthenticationContext(string authority)
        {
            _authority = authority;
        }

        /// <summary>POSTs the credential to {authority}/oauth2/token; a refusal throws.</summary>
        public AuthenticationResult AcquireToken(ClientCredential clientCredential, string resource)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "client_credentials" },
                { "client_id", clientCredential.ClientId },
                { "client_secret", clientCredential.ClientSecret },
                { "resource", resource }
            });
            using (var response = HttpClient.PostAsync(_authority.TrimEnd('/') + "/oauth2/token", form).GetAwaiter().GetResult())
            {
                response.EnsureSuccessStatusCode();
                var body = JObject.Parse(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                return new AuthenticationResult((string)body["access_token"]);
            }
        }
    }
}
