/*
 * Wraps a feature toggle container result in a business operation, and holds it read-only once the
 * constructor has set it.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Carries a feature's settings back to the caller.
    /// </summary>
    public class GetFeatureSettingsViaFeatureToggleServiceBusinessOperation : IBusinessOperation
    {
        public GetFeatureSettingsViaFeatureToggleServiceBusinessOperation(IFeatureToggleContainerResult result)
        {
            Result = result;
        }

        public IFeatureToggleContainerResult Result { get; }
    }
}
