/*
 * Turns any failure from a payroll-service request into a
 * HuxleySingleTouchPayrollServiceException; the handler always throws and never returns normally.
 */
using System;
using System.Net;

using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.RestClient;

namespace VALNEVIK.JalviBex.BusinessOperations.Implementation.Processors
{
  public class SingleTouchPayrollServiceErrorHandler : ISingleTouchPayrollServiceErrorHandler
  {
    public void HandleException(Exception ex, string requestType, string url)
    {
      // For REST errors, status 401 or 403 gives the authorisation code, 422 gives the property
      // code, and any other status gives the request-error code.
      if (ex is RestClientException restClientError)
      {
        var exceptionCode = ExceptionCodes.STPServiceRequestErrorException;
        if (restClientError.StatusCode == (int)HttpStatusCode.Unauthorized || 
            restClientError.StatusCode == (int)HttpStatusCode.Forbidden)
        {
          exceptionCode = ExceptionCodes.STPServiceAuthorisationErrorException;
        }

        if (restClientError.StatusCode == 422)
        {
          exceptionCode = ExceptionCodes.STPServicePropertyException;
        }

        // The message carries the URL, status and reason, and the client error's own message is
        // passed as a separate argument, with the original exception kept as the inner one.
        var message = $"Request to '{url}' failed, StatusCode={restClientError.StatusCode}, Reason={restClientError.Reason}";
        throw new HuxleySingleTouchPayrollServiceException(exceptionCode, ex, message, restClientError.Message);
      }

      //Generic exception
      throw new HuxleySingleTouchPayrollServiceException(ExceptionCodes.STPServiceUnknownException, ex, $"Error while trying to {requestType} '{url}'");
    }
  }
}
