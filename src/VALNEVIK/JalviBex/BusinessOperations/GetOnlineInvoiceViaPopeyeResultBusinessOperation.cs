using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Carries the mail service's online invoice link back to the caller.
    /// </summary>
    public class GetOnlineInvoiceViaPopeyeResultBusinessOperation : IBusinessOperation
    {
        public GetOnlineInvoiceViaPopeyeResultBusinessOperation(IOnlineInvoiceContainerResult result)
        {
            Result = result;
        }

        public IOnlineInvoiceContainerResult Result { get; }
    }
}
