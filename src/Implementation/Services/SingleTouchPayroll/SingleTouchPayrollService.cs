/*
 * Sends pay events to a remote payroll reporting service and queries it for pay run status, error
 * details, business details and declarations. SendPayEvent builds the payload through the injected
 * builder, adds qualifying earnings using a per-employee suppression map, wraps the result as
 * JSON:API data and posts it. Every request gets its client from HttpRestClientFactory and adds
 * its headers through a callback. Status URLs come from one template: a suffix is stripped, then
 * the cfid and pay run id are formatted in. On bad input or failure, some methods return a neutral
 * default and others pass the exception to the error handler.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Net.Http;

    using VALNEVIK.JalviBex.BusinessLayer.API.Services;
    using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.DataModel;
    using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper;
    using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.BusinessOperations.Implementation.Processors;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Enums;
    using VALNEVIK.Huxley.API.Enums.Payroll;
    using VALNEVIK.Huxley.Utilities.Http;
    using VALNEVIK.Huxley.Utilities.Json;
    using VALNEVIK.Huxley.Utilities.RestClient;
    using VALNEVIK.Huxley.ValidationFramework;

    using Newtonsoft.Json;

    public class SingleTouchPayrollService : ISingleTouchPayrollService
    {
        /// <summary>
        /// Stripped from the status URL template to reach the business-level address. For a
        /// template such as "X/{0}/payruns/{1}/status", the Replace leaves "X/{0}", and
        /// string.Format then fills {0} with the cfid. The match is literal, so a template with
        /// other wording keeps its suffix.
        /// </summary>
        private static readonly string PayEventStatusUrn = "/payruns/{1}/status";
        private readonly IPayRunPayloadBuilder _payRunPayloadBuilder;
        private readonly ISingleTouchPayrollServiceErrorHandler _errorHandler;

        /// <summary>
        /// Called once per request, so each call works with the client the factory returns at that
        /// moment. The constructor's default creates a new HttpRestClient on every call. Setting
        /// this property swaps the client source for all methods.
        /// </summary>
        public Func<IHttpRestClient> HttpRestClientFactory { get; set; }

        public SingleTouchPayrollService(IPayRunPayloadBuilder payRunPayloadBuilder, ISingleTouchPayrollServiceErrorHandler singleTouchPayrollServiceErrorHandler)
        {
            _payRunPayloadBuilder = payRunPayloadBuilder;
            _errorHandler = singleTouchPayrollServiceErrorHandler;
            HttpRestClientFactory = () => new HttpRestClient(string.Empty);
        }

        /// <summary>
        /// Wires the default payload builder, with its mapper, and the default error handler.
        /// </summary>
        public SingleTouchPayrollService() : this(new PayRunPayloadBuilder(new StpPayloadMapper()), new SingleTouchPayrollServiceErrorHandler())
        {
        }

        public void SendPayEvent(SendPayEventBusinessOperation businessOperation)
        {
            var payEvent = _payRunPayloadBuilder.BuildPayRunPayload(businessOperation);

            // Must be built before AddQualifyingEarnings, which reads it to decide per employee
            // what to suppress and which year-to-date amount applies.
            var suppressionByEmployeeId = BuildQualifyingEarningsSuppressionByEmployeeId(businessOperation);

            _payRunPayloadBuilder.AddQualifyingEarnings(
                payEvent,
                businessOperation.PayrollCategories,
                businessOperation.IsSuperContributionsCapEnabled,
                suppressionByEmployeeId);

            var payEventPayload = JsonApiUtility.CreateJsonApiDataPayload(payEvent);
            // Post starts the request outside the try block, so an exception thrown while starting
            // it reaches the caller, not the error handler.
            var httpResponseTask = HttpRestClientFactory().Post(
                 businessOperation.PayEventUrl,
                 payEventPayload,
                 headers => CreatePayEventPublisherHeaders(headers, businessOperation.AuthToken));

            try
            {
                // TimeSpan(0, 0, n) reads n as seconds and carries over into minutes, so 90 gives
                // a timeout of 1 minute 30 seconds.
                httpResponseTask.WaitForResponseAndEnsureSuccess(new TimeSpan(0, 0, businessOperation.TimeoutSeconds));
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "post pay event to", businessOperation.PayEventUrl);
            }
        }

        /// <summary>
        /// Merges two optional per-employee maps, either of which may be null and is then treated
        /// as empty, into one map keyed by employee id. For example, flags {5: true} and eligible
        /// {5: 120, 7: 40} give employee 5 SuppressCurrentPay true with EligibleYtdAmount 120, and
        /// employee 7 default suppression with 40. An employee that appears only in flags keeps the
        /// default EligibleYtdAmount.
        /// </summary>
        private static IDictionary<int, QualifyingEarningsSuppression> BuildQualifyingEarningsSuppressionByEmployeeId(SendPayEventBusinessOperation businessOperation)
        {
            var result = new Dictionary<int, QualifyingEarningsSuppression>();
            var flags = businessOperation.SuppressQualifyingEarningsByEmployeeId ?? new Dictionary<int, bool>();
            var eligible = businessOperation.EligibleQualifyingEarningsYtdByEmployeeId ?? new Dictionary<int, decimal>();

            foreach (var kvp in flags)
            {
                result[kvp.Key] = new QualifyingEarningsSuppression { SuppressCurrentPay = kvp.Value };
            }

            foreach (var kvp in eligible)
            {
                // An employee with an eligible amount but no flag gets a fresh entry, so only the
                // amount is set and the suppression flag stays at its default.
                if (!result.ContainsKey(kvp.Key))
                {
                    result[kvp.Key] = new QualifyingEarningsSuppression();
                }

                result[kvp.Key].EligibleYtdAmount = kvp.Value;
            }

            return result;
        }

        /// <summary>
        /// Returns true with the pay run id only when the latest pay run reports ERROR or
        /// PARTIAL_ERROR. A missing cfid or token, any other status, a null response or any
        /// exception all give (false, null), so the caller can't tell a failure from a clean run.
        /// </summary>
        public Tuple<bool, Guid?> GetIsLatestPayRunHasErrors(string stpPayEventStatusUrl, string authToken, int timeoutSeconds, Guid? cfid)
        {
            if (cfid == null || cfid == Guid.Empty || string.IsNullOrWhiteSpace(authToken))
            {
                return new Tuple<bool, Guid?>(false, null);
            }

            // The suffix is removed and the cfid is formatted in before "/latest-payrun-status" is
            // appended, so the request goes to the business-level resource rather than a specific
            // pay run.
            var url = string.Format(stpPayEventStatusUrl.Replace(PayEventStatusUrn, string.Empty), cfid) + "/latest-payrun-status";

            try
            {
                var httpResponse = HttpRestClientFactory().Get(url, headers => CreateSTPHeaders(headers, authToken, cfid));
                var response = httpResponse.WaitForResponseAndDeserializeAsJson<StpPayEventStatusResponse>(new TimeSpan(0, 0, timeoutSeconds));

                var paymentStatus = response?.Data?.Attributes?.Status;
                // A null status matches neither pattern, so a response without attributes counts
                // as having no errors.
                return paymentStatus is EmployeePaymentStatusEnum.ERROR or EmployeePaymentStatusEnum.PARTIAL_ERROR
                    ? new Tuple<bool, Guid?>(true, response?.Data?.Id)
                    : new Tuple<bool, Guid?>(false, null);
            }
            catch (Exception)
            {
                return new Tuple<bool, Guid?>(false, null);
            }
        }

        /// <summary>
        /// True when at least one error has a code in this fixed set; an empty sequence gives
        /// false. The match is exact and case-sensitive, because Contains uses the default string
        /// comparer.
        /// </summary>
        public bool ShouldShowATOErrorAlert(IEnumerable<StpPayRunErrorDetails> errors)
        {
            var errorCodesToShow = new[]
                                       {
                                           "SBR.GEN.AUTH.006", "SBR.GEN.AUTH.008", "CMN.ATO.PAYEVNT.EM99507",
                                           "CMN.ATO.GEN.XML03"
                                       };
            return errors.Any(error => errorCodesToShow.Contains(error.ErrorCode));
        }

        /// <summary>
        /// Flattens the response into one list: every employee's errors first, then pay-run errors,
        /// then employer errors. Data, Attributes and each error collection are dereferenced
        /// directly; GetShouldShowATOErrorAlert checks Data and Attributes before calling this.
        /// </summary>
        public IEnumerable<StpPayRunErrorDetails> ConstructErrorsArrayFromStpPayRunErrorDetailsResponse(StpPayRunDetailsResponse response)
        {
            var payRunErrorAttributes = response.Data.Attributes;

            var payRunErrors = payRunErrorAttributes.PayRunErrors.Errors;
            // Each step appends one employee's errors to the accumulator and builds a new list; an
            // empty EmployeeErrors collection gives an empty list.
            var employeeErrors = payRunErrorAttributes.EmployeeErrors.Aggregate(
                    new List<StpPayRunErrorDetails>(),
                    (acc, x) => acc.Concat(x.Errors.ToList()).ToList());
            var employerErrors = payRunErrorAttributes.EmployerErrors.Errors;

            var errors = employeeErrors.Concat(payRunErrors).Concat(employerErrors);
            return errors.ToList();
        }

        /// <summary>
        /// Returns an empty response object rather than null on invalid input or on any failure, so
        /// callers should check Data and Attributes.
        /// </summary>
        public StpPayRunDetailsResponse GetStpPayRunDetails(string stpPayEventStatusUrl, string authToken, int timeoutSeconds, Guid? cfid, Guid? payRunId)
        {
            if (cfid == null || cfid == Guid.Empty || payRunId == null || payRunId == Guid.Empty || string.IsNullOrWhiteSpace(authToken))
            {
                return new StpPayRunDetailsResponse();
            }

            // Every "/status" occurrence is removed. Then {0} takes the cfid and {1} the pay run
            // id, so "X/{0}/payruns/{1}/status" becomes the pay run's own resource
            // "X/{0}/payruns/{1}".
            var url = string.Format(stpPayEventStatusUrl.Replace("/status", string.Empty), cfid, payRunId);

            try
            {
                var httpResponse = HttpRestClientFactory().Get(url, headers => CreateSTPHeaders(headers, authToken, cfid));
                return httpResponse.WaitForResponseAndDeserializeAsJson<StpPayRunDetailsResponse>(new TimeSpan(0, 0, timeoutSeconds));
            }
            catch (Exception)
            {
                return new StpPayRunDetailsResponse();
            }
        }

        /// <summary>
        /// Uses a fixed 5-second timeout. The token isn't checked here: when it is blank,
        /// GetStpPayRunDetails returns an empty response, and the Attributes check below turns that
        /// into false.
        /// </summary>
        public bool GetShouldShowATOErrorAlert(string url, string authToken, Guid? cfid, Guid? payRunId)
        {
            if (cfid == null || cfid == Guid.Empty || payRunId == null || payRunId == Guid.Empty)
            {
                return false;
            }

            var response = GetStpPayRunDetails(url, authToken, 5, cfid, payRunId);
            if (response?.Data?.Attributes == null)
            {
                return false;
            }

            var errors = ConstructErrorsArrayFromStpPayRunErrorDetailsResponse(response);
            var shouldShow = ShouldShowATOErrorAlert(errors);
            return shouldShow;
        }

        /// <summary>
        /// Maps the remote payment status onto StpPayRunStatus. A missing pay run id gives Unknown.
        /// A missing or unmapped status, or an exception passed to the error handler that returns
        /// normally, leaves None. The cfid is not validated here; a null cfid formats as an empty
        /// string in the URL.
        /// </summary>
        public StpPayRunStatus GetStpPayRunStatus(string stpPayEventStatusUrl, string authToken, int timeoutSeconds, Guid? cfid, Guid? payRunId)
        {
            if (payRunId == null || payRunId == Guid.Empty)
            {
                return StpPayRunStatus.Unknown;
            }

            var url = string.Format(stpPayEventStatusUrl, cfid, payRunId);
            // The request is started before the try block, so a failure while starting it is not
            // routed through the error handler.
            var httpResponse = HttpRestClientFactory().Get(url, headers => CreateSTPHeaders(headers, authToken, cfid));

            var stpPayRunStatus = StpPayRunStatus.None;
            try
            {
                var response = httpResponse.WaitForResponseAndDeserializeAsJson<StpPayEventStatusResponse>(new TimeSpan(0, 0, timeoutSeconds));
                var employeePaymentStatus = response?.Data?.Attributes?.Status;
                if (employeePaymentStatus is not null)
                {
                    switch (employeePaymentStatus)
                    {
                        case EmployeePaymentStatusEnum.ABN_MISMATCH:
                        case EmployeePaymentStatusEnum.NO_PROCESSABLE_EMPLOYEES:
                        case EmployeePaymentStatusEnum.ERROR:
                        case EmployeePaymentStatusEnum.DATA_ERROR:
                        case EmployeePaymentStatusEnum.EH_VALIDATION_ERROR:
                            stpPayRunStatus = StpPayRunStatus.Failed;
                            break;
                        case EmployeePaymentStatusEnum.PENDING:
                            stpPayRunStatus = StpPayRunStatus.WaitingForResponse;
                            break;
                        case EmployeePaymentStatusEnum.NO_DECLARATION:
                        case EmployeePaymentStatusEnum.NO_REGISTRATION:
                            stpPayRunStatus = StpPayRunStatus.Declaration;
                            break;
                        // PARTIAL_ERROR counts as Successful here, while
                        // GetIsLatestPayRunHasErrors treats it as an error state.
                        case EmployeePaymentStatusEnum.SUBMITTED:
                        case EmployeePaymentStatusEnum.PARTIAL_ERROR:
                        case EmployeePaymentStatusEnum.SUCCESS:
                            stpPayRunStatus = StpPayRunStatus.Successful;
                            break;
                        case EmployeePaymentStatusEnum.EMPTY:
                            stpPayRunStatus = StpPayRunStatus.Preparing;
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "check pay event status from", url);
            }

            return stpPayRunStatus;
        }

        /// <summary>
        /// Reports not ready only when three things hold together: the sent flag is exactly false,
        /// a previous id is present, and the phase is 2. For example, sent false, id "X" and phase
        /// 2 give false. A null phase reads as 0, which gives true. A missing cfid, or an exception
        /// after the handler returns, also gives false.
        /// </summary>
        public bool GetIsStpPreviousBmsIdReady(string stpPayEventStatusUrl, string authToken, int timeoutSeconds, Guid? cfid)
        {
            if (cfid == null || cfid == Guid.Empty)
            {
                return false;
            }

            // Only the cfid is formatted in, so this reads the business-level resource, which is
            // deserialized as business details.
            var url = string.Format(stpPayEventStatusUrl.Replace(PayEventStatusUrn, string.Empty), cfid);
            var httpResponse = HttpRestClientFactory().Get(url, headers => CreateSTPHeaders(headers, authToken, cfid));

            try
            {
                var response = httpResponse.WaitForResponseAndDeserializeAsJson<StpBusinessDetailsResponse>(new TimeSpan(0, 0, timeoutSeconds));
                var stpBusinessDetails = response.Data?.Attributes;
                return stpBusinessDetails.IsPreviousBmsIdSent != false
                    || string.IsNullOrWhiteSpace(stpBusinessDetails.PreviousBmsId)
                    || stpBusinessDetails.StpPhase.GetValueOrDefault() != 2;
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "get business details from", url);
                return false;
            }
        }

        /// <summary>
        /// The pay event post uses only the JSON:API content type and the bearer token, with no
        /// resource or source headers.
        /// </summary>
        private void CreatePayEventPublisherHeaders(StringDictionary headers, string authToken)
        {
            headers.Add("Content-Type", "application/vnd.api+json");
            headers.Add("Authorization", "Bearer " + authToken);
        }

        /// <summary>
        /// Every STP request carries the bearer token, the cfid as resource id (the default Guid
        /// when cfid is null) and a fixed source value. Content-Type is added only when a non-blank
        /// type is passed, so GET calls send none.
        /// </summary>
        private void CreateSTPHeaders(StringDictionary headers, string authToken, Guid? cfid, string contentType = "")
        {
            headers.Add("Authorization", "Bearer " + authToken);
            headers.Add("x-myobapi-resourceid", cfid.GetValueOrDefault().ToString());
            headers.Add("x-myobapi-source", "ARL");
            if (!contentType.IsBlank())
            {
                headers.Add("Content-Type", contentType);
            }
        }

        /// <summary>
        /// Like CreateSTPHeaders, but it always adds the JSON:API Content-Type and Accept headers
        /// that the declaration post uses.
        /// </summary>
        private void CreateSTPDeclarationHeaders(StringDictionary headers, string authToken, Guid? cfid)
        {
            headers.Add("Authorization", "Bearer " + authToken);
            headers.Add("x-myobapi-resourceid", cfid.GetValueOrDefault().ToString());
            headers.Add("x-myobapi-source", "ARL");
            headers.Add("Content-Type", "application/vnd.api+json");
            headers.Add("Accept", "application/vnd.api+json");
        }

        /// <summary>
        /// Posts the payload as JSON:API data with the JSON:API content type and deserializes the
        /// validation result. It returns null only when the wait fails and the error handler
        /// returns without throwing.
        /// </summary>
        public StpPayrunDataValidationResponse ExecuteDataValidation(HttpRequestSetting requestSetting, PayRunPayload payload, string token, Guid? cfid)
        {
            var payEventPayload = JsonApiUtility.CreateJsonApiDataPayload(payload);
            var httpResponseTask = HttpRestClientFactory().PostJson(
                requestSetting.Url,
                payEventPayload,
                headers => CreateSTPHeaders(headers, token, cfid, "application/vnd.api+json"));

            try
            {
                return httpResponseTask.WaitForResponseAndDeserializeAsJson<StpPayrunDataValidationResponse>(new TimeSpan(0, 0, requestSetting.TimeoutSeconds));
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "post data validation event to", requestSetting.Url);
            }

            return null;
        }

        /// <summary>
        /// An empty list means the declaration was accepted. Invalid input and any failure of the
        /// post both return the same single error-severity result, so callers can't tell which one
        /// happened.
        /// </summary>
        public IEnumerable<IValidationResult> SubmitDeclaration(string stpDeclarationUrl, string authToken, int timeoutSeconds, Guid? cfid, Guid? payRunId, string authorizedSenderName, string userRole)
        {
            if (cfid == null || cfid == Guid.Empty || payRunId == null || payRunId == Guid.Empty || string.IsNullOrWhiteSpace(authToken) || string.IsNullOrWhiteSpace(authorizedSenderName) || string.IsNullOrWhiteSpace(userRole))
            {
                return new List<IValidationResult>() { new ValidationResult() { BusinessObject = null, Code = ValidationCodes.Weighted_Earnings_Forbidden_Cant_Calculate, Severity = Severity.Error } };
            }

            // Newtonsoft serializes the anonymous object using its member names as they stand,
            // giving a JSON:API document whose id is the pay run id and whose attributes carry the
            // cfid, the sender name and the role.
            var payload = new
            {
                data = new
                {
                    type = "Declaration",
                    id = payRunId.ToString(),
                    attributes = new { companyFileId = cfid.ToString(), authorizedSenderName, userRole }
                }
            };
            try
            {
                HttpRestClientFactory().PostJson(stpDeclarationUrl, JsonConvert.SerializeObject(payload), headers => CreateSTPDeclarationHeaders(headers, authToken, cfid)).WaitForResponseAndEnsureSuccess(new TimeSpan(0, 0, timeoutSeconds));
                return new List<IValidationResult>();
            }
            catch
            {
                return new List<IValidationResult>() { new ValidationResult() { BusinessObject = null, Code = ValidationCodes.Weighted_Earnings_Forbidden_Cant_Calculate, Severity = Severity.Error } };
            }
        }

        /// <summary>
        /// The url is used exactly as given, with no template formatting. A missing cfid or token,
        /// a null response or any exception gives null.
        /// </summary>
        public StpBusinessDetails GetBusinessDetails(string url, string authToken, int timeoutSeconds, Guid? cfid)
        {
            if (cfid == null || cfid == Guid.Empty || string.IsNullOrWhiteSpace(authToken))
            {
                return null;
            }

            try
            {
                var response = HttpRestClientFactory().Get(url, headers => CreateSTPHeaders(headers, authToken, cfid)).WaitForResponseAndDeserializeAsJson<StpBusinessDetailsResponse>(new TimeSpan(0, 0, timeoutSeconds));
                return response?.Data?.Attributes;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false only for a missing cfid or token. There is no catch, so any exception from
        /// the request or the wait reaches the caller, and true is returned only after the wait
        /// completes without one.
        /// </summary>
        public bool ValidateUserIsAuthorizedDeclarer(string url, string authToken, int timeoutSeconds, Guid? cfid)
        {
            if (cfid == null || cfid == Guid.Empty || string.IsNullOrWhiteSpace(authToken))
            {
                return false;
            }

            HttpRestClientFactory().Get(url, headers => CreateSTPHeaders(headers, authToken, cfid)).WaitForResponseAndEnsureSuccess(new TimeSpan(0, 0, timeoutSeconds));

            return true;
        }
    }
}
