// Stand-in for the mail/document service SDK's error (VALNEVIK.Popeye.SDK.Lib).
using System;
using System.Net;

namespace VALNEVIK.Popeye.SDK.Lib
{
    /// <summary>The service answered with an error status.</summary>
    public class PopeyeServiceException : Exception
    {
        public PopeyeServiceException(HttpStatusCode responseStatusCode, string message)
            : base(message)
        {
            ResponseStatusCode = responseStatusCode;
        }

        public HttpStatusCode ResponseStatusCode { get; }
    }
}
