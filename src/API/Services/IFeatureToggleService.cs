/*
 * Declares one call that takes a feature settings business operation and returns a business
 * operation.
 */
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IFeatureToggleService
    {
        IBusinessOperation GetFeatureSettings(GetFeatureSettingsBusinessOperation businessOperation);
    }
}
