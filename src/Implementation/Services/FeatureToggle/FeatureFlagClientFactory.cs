/*
 * Provides one shared factory that chooses a feature-toggle client depending on whether the
 * company file is a cloud file.
 */
using VALNEVIK.Huxley.Utilities.JalviBex.FeatureToggleClient;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.FeatureToggle
{
    public sealed class FeatureFlagClientFactory : IFeatureFlagClientFactory
    {
        public static readonly FeatureFlagClientFactory Instance = new FeatureFlagClientFactory();

        public IFeatureToggleClient Create(string identifier, bool isCloudCompanyFile)
        {
            // Non-cloud files get the hardcoded client and the identifier is ignored; only cloud
            // files pass it on to SplitToggleClient.
            return !isCloudCompanyFile ? new HardcodedFeatureToggleClient() : new SplitToggleClient(identifier);
        }
    }
}
