/*
 * Exposes three read-only string settings and looks up a named feature as a string-keyed object
 * dictionary.
 */
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services.FeatureToggle
{
    public interface IFeatureToggleClient
    {
        string BaseUrl { get; }
        string ApiDeveloperKey { get; }
        string SerialNumber { get; }
        Dictionary<string, object> GetFeature(string feature);
    }
}
