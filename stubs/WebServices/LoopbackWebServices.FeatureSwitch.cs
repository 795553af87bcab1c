// Stand-in for the feature-switch service, part of the loopback stand-in: a feature's switch per switch key
// (a serial number or a file's identifier). The API key must match; a feature nobody set is off.
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace VALNEVIK.Stubs.WebServices
{
    public partial class LoopbackWebServices
    {
        /// <summary>The API key the service accepts.</summary>
        public const string FeatureSwitchApiKey = "loopback-featureswitch";

        public string FeatureSwitchUrl => BaseUrl + "featureswitch";

        private readonly ConcurrentDictionary<string, (bool IsEnabled, Dictionary<string, object> Settings)> _featureSwitches =
            new ConcurrentDictionary<string, (bool IsEnabled, Dictionary<string, object> Settings)>();

        /// <summary>Switches a feature on or off for a switch key, with its settings.</summary>
        public void SetFeature(string switchKey, string feature, bool isEnabled, Dictionary<string, object> settings = null)
        {
            _featureSwitches[switchKey + "/" + feature] = (isEnabled, settings);
        }

        private void MapFeatureSwitch()
        {
            Map("GET", "featureswitch/features/{feature}", request =>
            {
                if (request.Headers.GetValueOrDefault("x-myobapi-key") != FeatureSwitchApiKey)
                {
                    return LoopbackResponse.Status(401);
                }

                var feature = request.RouteValues["feature"];
                _featureSwitches.TryGetValue(request.Headers.GetValueOrDefault("x-myobapi-featureswitch-key") + "/" + feature, out var set);
                return LoopbackResponse.Json(new { key = feature, isEnabled = set.IsEnabled.ToString(), settings = set.Settings });
            });
        }
    }
}
