using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Asks for a feature's settings, for a file on this machine or a cloud file.
    /// </summary>
    public class GetFeatureSettingsBusinessOperation : IBusinessOperation
    {
        public GetFeatureSettingsBusinessOperation(IFeatureToggleContainer featureToggleContainer, bool isCloudOnlineFile)
        {
            FeatureToggleContainer = featureToggleContainer;
            IsCloudOnlineFile = isCloudOnlineFile;
        }

        public IFeatureToggleContainer FeatureToggleContainer { get; }

        public bool IsCloudOnlineFile { get; }
    }
}
