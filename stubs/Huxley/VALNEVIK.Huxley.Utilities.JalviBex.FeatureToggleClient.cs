// Stand-in for the platform's feature-flag clients (VALNEVIK.Huxley.Utilities.JalviBex.FeatureToggleClient): a
// file on this machine gets the fixed answers; a cloud file reads the feature switch (here the loopback
// stand-in's /features/{feature}) under its identifier.
using System.Collections.Generic;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;

namespace VALNEVIK.Huxley.Utilities.JalviBex.FeatureToggleClient
{
    public interface IFeatureToggleClient
    {
        /// <summary>The feature's settings by name, with "IsEnabled" among them.</summary>
        Dictionary<string, object> GetFeature(string feature);
    }

    /// <summary>Files on this machine: every feature is off.</summary>
    public class HardcodedFeatureToggleClient : IFeatureToggleClient
    {
        public Dictionary<string, object> GetFeature(string feature) =>
            new Dictionary<string, object> { { "IsEnabled", false.ToString() } };
    }

    /// <summary>Cloud files: the feature switch evaluated for the file's identifier.</summary>
    public class SplitToggleClient : IFeatureToggleClient
    {
        private readonly string _identifier;

        public SplitToggleClient(string identifier)
        {
            _identifier = identifier;
        }

        /// <summary>The feature switch's base URL and API key, set once by the host (as an SDK key would be).</summary>
        public static string ServiceUrl { get; set; }

        public static string ApiKey { get; set; }

        public Dictionary<string, object> GetFeature(string feature)
        {
            var client = new WebServiceClient(new WebServiceClientSettings { Serializer = new JsonWebDataSerializer(true) });
            client.SetHeader("x-myobapi-key", ApiKey);
            client.SetHeader("x-myobapi-featureswitch-key", _identifier);
            var response = client.Get<FeatureAnswer>(ServiceUrl.TrimEnd('/') + "/features/" + feature);
            var settings = new Dictionary<string, object> { { "IsEnabled", response.IsEnabled } };
            foreach (var value in response.Settings ?? new Dictionary<string, object>())
            {
                settings.Add(value.Key, value.Value);
            }

            return settings;
        }

        private class FeatureAnswer
        {
            public string IsEnabled { get; set; }

            public Dictionary<string, object> Settings { get; set; }
        }
    }
}
