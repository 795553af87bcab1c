using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.API.Container.Services;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Carries the mail service's sent-e-mail log back to the caller.
    /// </summary>
    public class GetEmailLogViaPopeyeBusinessOperation : IBusinessOperation
    {
        public GetEmailLogViaPopeyeBusinessOperation(ISentEmailLogContainerResult result)
        {
            Result = result;
        }

        public ISentEmailLogContainerResult Result { get; }
    }
}
