using System;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Tells the super clearing service, when the tree runs, that a batch payment's reversal has been posted.
    /// </summary>
    public class UpdateReversalCompletedWithLiveSuperBusinessOperation : IBusinessOperation
    {
        public UpdateReversalCompletedWithLiveSuperBusinessOperation(string liveSuperApiUrl, Version appVersion, string authenticationToken,
            Guid? cfid, string batchPaymentId)
        {
            LiveSuperApiUrl = liveSuperApiUrl;
            AppVersion = appVersion;
            AuthenticationToken = authenticationToken;
            Cfid = cfid;
            BatchPaymentId = batchPaymentId;
        }

        public string LiveSuperApiUrl { get; }

        public Version AppVersion { get; }

        public string AuthenticationToken { get; }

        public Guid? Cfid { get; }

        public string BatchPaymentId { get; }
    }
}
