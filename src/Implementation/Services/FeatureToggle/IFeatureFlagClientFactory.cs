/*
 * Creates a feature toggle client for an identifier, flagged by whether the company file is a
 * cloud one.
 */
using VALNEVIK.Huxley.Utilities.JalviBex.FeatureToggleClient;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.FeatureToggle
{
    public interface IFeatureFlagClientFactory
    {
        IFeatureToggleClient Create(string identifier, bool isCloudCompanyFile);
    }
}
