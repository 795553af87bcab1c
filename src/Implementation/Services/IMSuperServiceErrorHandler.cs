/*
 * Handles MSuper call exceptions, given request type and url, and processes line error messages.
 */
using System;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface IMSuperServiceErrorHandler
    {
        /// <summary>
        /// The registration-to-lines lookup is optional and defaults to null.
        /// </summary>
        void HandleException(Exception ex, string requestType, string url, IDictionary<int, IList<int>> registrationIdToLineIds = null);
        void ProcessSuperServiceLineErrors(string errorMessage);
    }
}
