/*
 * Looks up the settings of one feature for a caller's container. A flag client is created from the
 * container's identifier and whether the file is cloud online. The feature's settings dictionary
 * is copied onto a new dynamic result container, and that result is returned wrapped in a business
 * operation. The public constructor uses the shared factory instance; the internal one accepts any
 * factory but refuses null.
 */
using System;
using VALNEVIK.JalviBex.API.Container.Services;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.FeatureToggle;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class FeatureToggleService : IFeatureToggleService
    {
        private readonly IFeatureFlagClientFactory _featureFlagClientFactory;

        public FeatureToggleService() : this(FeatureFlagClientFactory.Instance)
        {
        }

        internal FeatureToggleService(IFeatureFlagClientFactory featureFlagClientFactory)
        {
            _featureFlagClientFactory = featureFlagClientFactory ?? throw new ArgumentNullException(nameof(featureFlagClientFactory));
        }

        public IBusinessOperation GetFeatureSettings(GetFeatureSettingsBusinessOperation businessOperation)
        {
            var resultContainer = JalviBexDynamicType<IFeatureToggleContainerResult>.NewInstance();
            var featureToggleContainer = businessOperation.FeatureToggleContainer;
            // A new client is created on every call; nothing is cached here.
            var featureFlags = _featureFlagClientFactory.Create(featureToggleContainer.Identifier, businessOperation.IsCloudOnlineFile);
            resultContainer.FeatureSettingsDict = featureFlags.GetFeature(featureToggleContainer.Feature);

            return new GetFeatureSettingsViaFeatureToggleServiceBusinessOperation(resultContainer);
        }
    }
}
