using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Carries the merchant-config service's answer back to the caller.
    /// </summary>
    public class GetMerchantConfigBusinessOperation : IBusinessOperation
    {
        public GetMerchantConfigBusinessOperation(IMerchantConfigContainerResult result)
        {
            Result = result;
        }

        public IMerchantConfigContainerResult Result { get; }
    }
}
