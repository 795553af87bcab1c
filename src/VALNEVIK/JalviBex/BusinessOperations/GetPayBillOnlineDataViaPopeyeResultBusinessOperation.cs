using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Carries the mail service's pay-bill-online data back to the caller.
    /// </summary>
    public class GetPayBillOnlineDataViaPopeyeResultBusinessOperation : IBusinessOperation
    {
        public GetPayBillOnlineDataViaPopeyeResultBusinessOperation(IPayBillOnlineDataContainerResult result)
        {
            Result = result;
        }

        public IPayBillOnlineDataContainerResult Result { get; }
    }
}
