/*
 * Turns failures from calls to the super service into HuxleyMPoweredServicesException or
 * HuxleyValidationException, so HandleException never returns normally. A WebServiceException with
 * status 401, 402, 403, 406 or 422 has its JSON body read for a code and a message.
 * TryThrowAsValidationError maps known codes to specific exception codes. When the body can't be
 * read or yields nothing to throw, control falls back to a general exception. Invalid-batch and
 * line-validation codes go further, turning per-employee or per-line errors into validation
 * results tied to a dynamic superannuation event line, while serialization failures and any other
 * exception each get their own code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using VALNEVIK.JalviBex.Dynamic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Holds no fields, and each parsing step creates its own JsonWebDataSerializer, so calls share
    /// no state.
    /// </summary>
    public class MSuperServiceErrorHandler : IMSuperServiceErrorHandler
    {
        /// <summary>
        /// Always ends by throwing, with ex kept as the inner exception of whatever is thrown.
        /// requestType and url appear only in messages, e.g. requestType "POST" gives "Error while
        /// trying to POST '...'". registrationIdToLineIds is consulted only for the InvalidBatch
        /// code and may be null.
        /// </summary>
        public void HandleException(Exception ex, string requestType, string url, IDictionary<int, IList<int>> registrationIdToLineIds = null)
        {
            if (ex is WebServiceException webServiceException)
            {
                // diagnostics code and message are in a json response content body
                if (webServiceException.StatusCode == 401 // Unauthorized response from trinity
                    || webServiceException.StatusCode == 402 // Payment Required - daily quota limit reached
                    || webServiceException.StatusCode == 403 // Forbidden - when client sends request but don't have access to the resource
                    || webServiceException.StatusCode == 406 // Not Acceptable - Missing "Accept:application/json" header
                    || webServiceException.StatusCode == 422 // Unprocessable
                    )
                {
                    // This call returns instead of throwing when the body can't be parsed, or when
                    // a line-validation code carries a blank message; execution then continues to
                    // the general exception below.
                    TryThrowAsValidationError(webServiceException, registrationIdToLineIds);
                }

                // Reached for every status, including the five above when no specific exception
                // was thrown. 301 is not in that list, so a redirect never reaches body parsing
                // and only changes the code here, while e.g. status 500 keeps the general code.
                var code = ExceptionCodes.MPoweredServicesGeneralException;
                if (webServiceException.StatusCode == 301)
                {
                    code = ExceptionCodes.MPoweredServicesRedirectionEncountered;
                }

                throw new HuxleyMPoweredServicesException(
                    code,
                    ex,
                    $"Error while trying to {requestType} '{url}' with HTTP status code {webServiceException.StatusCode} '{ex.Message}'");
            }

            // Matches SerializationException and its subclasses; any exception that is neither
            // this nor a WebServiceException falls through to the unexpected-exception code.
            if (ex is SerializationException)
            {
                throw new HuxleyMPoweredServicesException(
                    ExceptionCodes.MPoweredServicesSerializationError,
                    ex,
                    $"Serialization error while trying to {requestType} '{url}'");
            }

            throw new HuxleyMPoweredServicesException(
                ExceptionCodes.MPoweredServicesUnexpectedException,
                ex,
                $"Error while trying to {requestType} '{url}'");
        }

        /// <summary>
        /// Reads code and message from the body, then throws a specific exception for named codes
        /// and the generic validation code for the rest. It returns normally only when parsing
        /// fails or the line-validation branch gets a blank message.
        /// </summary>
        private void TryThrowAsValidationError(WebServiceException wse, IDictionary<int, IList<int>> registrationIdToLineIds = null)
        {
            var errorCode = ValidationErrorCode.Unknown;
            string message = string.Empty;
            // Any failure here abandons specific handling and lets the caller throw its general
            // exception: an empty or non-JSON body, a missing code or message field, or a code
            // whose type can't be cast to the enum.
            try
            {
                dynamic responseBody = new JsonWebDataSerializer().Deserialize<dynamic>(wse.ContentBody);

                // The numeric code is cast straight to the enum, so a number with no named member
                // still casts and lands in the default branch.
                errorCode = (ValidationErrorCode)responseBody.code;
                message = responseBody.message.ToString();
            }
            catch
            {
                // don't look for more errors
                return;
            }

            switch (errorCode)
            {
                case ValidationErrorCode.DuplicateAuthorisation:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesDuplicateAuthorisation, wse, message);
                case ValidationErrorCode.AuthFailed:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesAuthFailed, wse, message);
                case ValidationErrorCode.NotAuthoriser:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesNotAuthoriser, wse, message);
                case ValidationErrorCode.NotCreator:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesNotCreator, wse, message);
                case ValidationErrorCode.InvalidAuthorisation:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesInvalidAuthorisation, wse, message);
                case ValidationErrorCode.InvalidAuthoriser:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesInvalidAuthoriser, wse, message);
                case ValidationErrorCode.SmsFailed:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesSmsFailed, wse, message);
                case ValidationErrorCode.IncorrectSmsCode:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesIncorrectSmsCode, wse, message);
                case ValidationErrorCode.ExpiredSmsCode:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesExpiredSmsCode, wse, message);
                case ValidationErrorCode.ExceededAttemptLimit:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesExceededAttemptLimit, wse, message);
                case ValidationErrorCode.MobileNumberNotVerified:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesMobileNumberNotVerified, wse, message);
                case ValidationErrorCode.ExceededPaymentLimit:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesExceededPaymentLimit, wse, message);
                case ValidationErrorCode.InvalidVerificationCode:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.InvalidVerificationCode, wse, message);
                case ValidationErrorCode.MaxInvalidVerificationCode:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MaxInvalidVerificationCode, wse, message);
                case ValidationErrorCode.ErrorInBackendVerificationCode:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesErrorInBackendVerificationCode, wse, message);
                // With a map, per-employee errors may become a HuxleyValidationException. Without
                // one, or when no error matches a mapped registration id, the batch-level
                // exception below is thrown instead.
                case ValidationErrorCode.InvalidBatch:
                    if (registrationIdToLineIds != null)
                    {
                        ProcessInvalidBatchLineErrors(wse, message, registrationIdToLineIds);
                    }

                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesInvalidBatch, wse, message);
                case ValidationErrorCode.NoSuccessfulStpLodgementsFound:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesNoSuccessfulStpLodgementsFound, wse, message);
                // Here message is itself a JSON object of line errors rather than text. This
                // branch throws unless message is blank, in which case the switch breaks and the
                // method returns.
                case ValidationErrorCode.SuperServiceLineValidationError:
                    ProcessSuperServiceLineErrors(message);
                    break;
                // Also covers a code parsed as Unknown and any number with no named member.
                default:
                    throw new HuxleyMPoweredServicesException(ExceptionCodes.MPoweredServicesValidationError, wse, message);
            }
        }

        /// <summary>
        /// Parses the whole body as a batch payment error response and fans each error out to the
        /// event lines mapped to its EmployeeId, used as the registration id key. Example: map {17:
        /// [101, 102]} and an error with EmployeeId 17 yield two results with parameters (101,
        /// message, code) and (102, message, code). Errors whose id is absent from the map are
        /// skipped. Returns without throwing if the body has no errors or nothing matched.
        /// </summary>
        private void ProcessInvalidBatchLineErrors(WebServiceException wse, string errorMessage, IDictionary<int, IList<int>> registrationIdToLineIds)
        {
            var validationResults = new List<IValidationResult>();
            try
            {
                var responseBody = new JsonWebDataSerializer().Deserialize<MSuperBatchPaymentErrorResponse>(wse.ContentBody);

                if (responseBody?.Errors == null)
                {
                    return;
                }

                foreach (MSuperBatchPaymentErrorEntry error in responseBody.Errors)
                {
                    if (registrationIdToLineIds.TryGetValue(
                            error.EmployeeId, out IList<int> lineIds))
                    {
                        // One line object per matched error is shared by all its results; the
                        // actual line id travels in Parameters rather than on this object.
                        var line = JalviBexDynamicType<IPaySuperannuationEventLine>.NewInstance();
                        foreach (var lineId in lineIds)
                        {
                            validationResults.Add(
                                new ValidationResult
                                {
                                    BusinessObject = line,
                                    PropertyName = "EmployeePaymentEventLineId",
                                    Code = ValidationCodes.Unknown,
                                    Severity = Severity.Error,
                                    Parameters = new object[]
                                    {
                                        lineId,
                                        error.Message,
                                        error.Code
                                    }
                                });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse or lookup failure is rewrapped with the raw body in the message. The
                // validation exception is thrown after the try block, so this catch cannot swallow
                // it.
                throw new HuxleyMPoweredServicesException(
                    ExceptionCodes.MPoweredServicesGeneralException,
                    ex,
                    $"Error while trying to {nameof(ProcessInvalidBatchLineErrors)} with content: {wse.ContentBody}");
            }

            // With no results, the caller goes on to throw the batch-level exception.
            if (validationResults.Count > 0)
            {
                throw new HuxleyValidationException(validationResults, errorMessage);
            }
        }

        /// <summary>
        /// Each key/value pair of the JSON object in errorMessage becomes one result with those two
        /// strings as parameters, e.g. {"12":"bad"} gives one result with ("12","bad"). A blank
        /// message returns quietly. Otherwise the method always throws: a wrapped general exception
        /// on parse failure, or a HuxleyValidationException even when the object is empty.
        /// </summary>
        public void ProcessSuperServiceLineErrors(string errorMessage)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                return;
            }

            var validationResults = new List<IValidationResult>();
            try
            {
                var errorMsgs = new JsonWebDataSerializer().Deserialize<Dictionary<string,string>>(errorMessage);
                
                // One shared line object serves every result; the key and value in Parameters are
                // what distinguish them.
                var line = JalviBexDynamicType<IPaySuperannuationEventLine>.NewInstance();

                validationResults.AddRange(
                        errorMsgs.Select(error =>
                            new ValidationResult
                            {
                                BusinessObject = line,
                                PropertyName = "EmployeePaymentEventLineId",
                                Code = ValidationCodes.SuperannuationEventLineValidationFailure,
                                Severity = Severity.Error,
                                Parameters = new object[]
                                {
                                    error.Key,
                                    error.Value,
                                }
                            }));
            }
            catch (Exception ex)
            {
                throw new HuxleyMPoweredServicesException(
                    ExceptionCodes.MPoweredServicesGeneralException,
                    ex,
                    $"Error while trying to {nameof(ProcessSuperServiceLineErrors)} with content: {errorMessage}");
            }

            // Reached even with zero results, so a non-blank message always ends in a validation
            // exception or the general one above.
            throw new HuxleyValidationException(validationResults, "Super service data validation failed.");
        }
    }
}
