using System.Collections.Generic;

namespace VALNEVIK.JalviBex.API.Container.Services
{
    /// <summary>
    /// A feature's settings by name, "IsEnabled" among them.
    /// </summary>
    public interface IFeatureToggleContainerResult
    {
        Dictionary<string, object> FeatureSettingsDict { get; set; }
    }
}
