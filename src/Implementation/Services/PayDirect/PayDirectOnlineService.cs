/*
 * Asks a remote entitlements endpoint for the registration status of a data file and serial
 * number. GetRegistrationStatus builds a query URL with both values and acquires a token for the
 * configured resource. It puts the token on the shared client as a bearer header, issues the GET
 * and hands the reply to the injected mapper. Any exception goes to the injected error handler.
 * The handler defined here throws on every path, so with it a failure surfaces as a
 * HuxleyPayDirectOnlineServiceException. The exception's code depends on whether the failure was
 * an HTTP 400, another HTTP status or a non-web error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevik.IdentityModel.Clients.LiveDirectory;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PayDirect
{
    public class PayDirectOnlineService : IPayDirectOnlineService
    {

        private readonly string _serviceUrl;
        private readonly IPayDirectOnlineServiceErrorHandler _errorHandler;
        private readonly IPayDirectRegistrationStatusMapper _mapper;
        private readonly IAuthenticationContext _authenticationContext;
        private readonly ClientCredential _clientCredential;
        private readonly string _resourceId;
        private readonly IWebServiceClient _webService;

        /// <summary>
        /// Public static and writable, so assigning either changes the query parameter name for
        /// every instance.
        /// </summary>
        public static string DataFileGuidKeyName = "cdf_guid";
        public static string SerialNumberKeyName = "serial_number";

        public PayDirectOnlineService(string serviceUrl, IWebServiceClient webServiceClient,
            IPayDirectOnlineServiceErrorHandler errorHandler, 
            IPayDirectRegistrationStatusMapper mapper, IAuthenticationContext authenticationContext, ClientCredential clientCredential, string resourceId)
        {
            _serviceUrl = serviceUrl;
            _webService = webServiceClient;
            _errorHandler = errorHandler;
            _mapper = mapper;
            _authenticationContext = authenticationContext;
            _clientCredential = clientCredential;
            _resourceId = resourceId;
        }

        public IPayDirectRegistrationStatus GetRegistrationStatus(Guid? dataFileGuid, string serialNumber)
        {
            IPayDirectRegistrationStatus returnValue = null;
            string url = _serviceUrl + "api/entitlements";
            try
            {
                // A missing guid is still sent, as an empty cdf_guid parameter.
                string guidToStr = dataFileGuid.HasValue ? dataFileGuid.ToString() : string.Empty;
                var dataFileGuidKeyValuePair = new Tuple<string, string>(DataFileGuidKeyName, guidToStr);
                var serialNumberKeyValuePair = new Tuple<string, string>(SerialNumberKeyName, serialNumber);

                string formattedUrl = WebServiceClient.FormatUrlWithParameters(url,
                    new List<Tuple<string, string>>() { dataFileGuidKeyValuePair, serialNumberKeyValuePair });

                // A token is acquired on every call, before the request is made.
                var authenticationResult = _authenticationContext.AcquireToken(_clientCredential, _resourceId);
                // The header is set on the shared client, so it must be in place before the Get
                // that follows.
                SetAccessTokenToAuthorizationHeaders(authenticationResult.AccessToken);

                var response = _webService.Get<PayDirectRegistrationStatusResponse>(formattedUrl);

                returnValue = _mapper.Map(response);
            }
            catch (Exception ex)
            {
                // If the handler returns instead of throwing, returnValue is still null.
                _errorHandler.HandleException(ex, "Pay Direct: get registration status with ", _serviceUrl);
            }


            // Null here means the handler swallowed an exception or the mapper itself returned
            // null.
            return returnValue;
        }

        private void SetAccessTokenToAuthorizationHeaders(string accessToken)
        {
            var authenticationHeaderName = "Authorization";
            var bearerWithAccessToken = "Bearer " + accessToken;

            _webService.SetHeader(authenticationHeaderName, bearerWithAccessToken);
        }


    }

    /// <summary>
    /// Turns any exception into a HuxleyPayDirectOnlineServiceException that carries the
    /// registration status given at construction; every branch throws.
    /// </summary>
    public class PayDirectOnlineServiceErrorHandler : IPayDirectOnlineServiceErrorHandler
    {
        private readonly int _currentRegistrationStatus;

        public PayDirectOnlineServiceErrorHandler(PayDirectRegistrationStatus currentRegistrationStatus)
        {
            // Stored as its integer value, because that is the form the thrown exception takes.
            _currentRegistrationStatus = (int)currentRegistrationStatus;
        }

        public void HandleException(Exception ex, string requestType, string url)
        {
            // The message and stack trace are joined on a newline and carried in every exception
            // thrown below.
            string errorMessage = string.Format("{0}\n{1}", ex.Message, ex.StackTrace);

            var webEx = ex as WebServiceException;
            if (webEx != null)
            {
                // Only HTTP 400 maps to the bad-request code. Every other web status shares one
                // code, and non-web exceptions get the general code.
                if (webEx.StatusCode == 400)
                {
                    //Bad User Request: (Normally validation error)
                    throw new HuxleyPayDirectOnlineServiceException(ExceptionCodes.PayDirectOnlineServiceBadRequest,
                        errorMessage, _currentRegistrationStatus);
                }
                else
                {
                    //Other status codes from web ex
                    throw new HuxleyPayDirectOnlineServiceException(ExceptionCodes.PayDirectOnlineServiceOtherHTTPStatusCodes,
                        errorMessage, _currentRegistrationStatus);
                }
            }
            else
            {
                // Reached for any exception that is not a WebServiceException, such as a token or
                // mapping failure.
                throw new HuxleyPayDirectOnlineServiceException(ExceptionCodes.PayDirectOnlineServiceGeneralException,
                    errorMessage, _currentRegistrationStatus);
            }
        }
    }
}
