/*
 * Runs a Single Touch Payroll readiness check from HTTP request settings and a payload, returning
 * any validation results found.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Utilities.Http;
using VALNEVIK.JalviBex.BusinessOperations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface ISingleTouchPayrollReadinessCheckService
    {
        IEnumerable<IValidationResult> ExecuteReadinessCheck(HttpRequestSetting requestSetting, StpReadinessCheckPayload payload);
    }
}
