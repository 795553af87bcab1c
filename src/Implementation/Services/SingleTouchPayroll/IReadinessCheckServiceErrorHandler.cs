/*
 * Turns a failed readiness check call, given request type and url, into validation results.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public interface IReadinessCheckServiceErrorHandler
    {
        IEnumerable<IValidationResult> HandleException(Exception ex, string requestType, string url);
    }

    /// <summary>
    /// Only 422 is named; any other status cast to this type has no member.
    /// </summary>
    public enum ReadinessCheckServiceStatusCode
    {
        UnprocessableEntity = 422
    }
}
