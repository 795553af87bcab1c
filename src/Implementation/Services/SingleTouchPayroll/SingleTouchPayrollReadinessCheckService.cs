/*
 * Posts a readiness check payload, converted by JsonApiUtility into a data payload, to the URL in
 * the request setting, and reports the outcome as validation results. A successful post yields an
 * empty list, and the response content is not read. Any exception from converting or posting goes
 * to the error handler, which either returns parsed errors or throws.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.DataModel;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.SingleTouchPayroll;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;
using VALNEVIK.Huxley.Utilities.Http;
using VALNEVIK.Huxley.Utilities.Json;
using VALNEVIK.Huxley.Utilities.RestClient;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography.X509Certificates;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public class SingleTouchPayrollReadinessCheckService : ISingleTouchPayrollReadinessCheckService
    {
        private readonly IHttpRestClient _httpClient;

        private IReadinessCheckServiceErrorHandler _errorHandler;

        public SingleTouchPayrollReadinessCheckService(IHttpRestClient httpClient, IReadinessCheckServiceErrorHandler readinessCheckServiceErrorHandler)
        {
            _httpClient = httpClient;
            _errorHandler = readinessCheckServiceErrorHandler;
        }
        /// <summary>
        /// The parameterless constructor wires a concrete HttpRestClient and a
        /// ReadinessCheckServiceErrorHandler. The other constructor accepts any implementations of
        /// both.
        /// </summary>
        public SingleTouchPayrollReadinessCheckService() : this(new HttpRestClient("", (StringDictionary)null, (X509Certificate2)null, null), new ReadinessCheckServiceErrorHandler())
        {
        }

        public IEnumerable<IValidationResult> ExecuteReadinessCheck(HttpRequestSetting requestSetting, StpReadinessCheckPayload payload)
        {
            try
            {
                var jsonPayload = JsonApiUtility.CreateJsonApiDataPayload(payload);
                _httpClient.PostAndGetResponseContent(requestSetting.Url, jsonPayload,  requestSetting.TimeoutSeconds);
            }
            catch (Exception ex)
            {
                // The request type text is spliced into the handler's message, giving "Error while
                // trying to post readiness event to '<url>'" for failures that are not HTTP
                // errors.
                return _errorHandler.HandleException(ex, "post readiness event to", requestSetting.Url);
            }
            return new List<IValidationResult>();
        }
    }
}
