using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PayDirect
{
    /// <summary>
    ///     Represents the PayDirect error handler.
    /// </summary>
    public interface IPayDirectOnlineServiceErrorHandler
    {
        /// <summary>
        ///     Handles any exceptions that occur when the API requests are made.
        /// </summary>
        /// <param name="ex"> The exception. </param>
        /// <param name="requestType"> Type of the request. </param>
        /// <param name="url"> The URL as string value. </param>
        void HandleException(Exception ex, string requestType, string url);
    }
}
