/*
 * Wraps a remote superannuation service over HTTP: each public method builds a request URL, sets
 * headers on the shared web client, sends the request and maps the reply through a dedicated
 * mapper into the interface type callers expect. The constructor builds every endpoint URL once
 * from the base URL, and two of them are format templates whose {0} slot is filled per call.
 * Authentication state (token and cfid) lives in settable properties that SetHeaders reads on
 * every authenticated call, so callers must set them before using those methods. Every failure
 * inside a request is handed to the error handler together with the URL involved; if the handler
 * returns without throwing, the method falls back to null, false or an empty string. The
 * data-contract classes at the end give the snake_case JSON field names used on the wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.MPoweredServices.TransferDataModels;
using VALNEVIK.JalviBex.API.Dynamic.Exceptions;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.Services.Domain.Incomes.Payments;
using VALNEVIK.Huxley.Utilities.AccountRight.Growth.Common;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    /// <summary>
    /// Holds one web client and error handler for its lifetime, so headers set by one call are made
    /// on the same client object used by the next.
    /// </summary>
    public class MSuperService : IMSuperService
    {
        /// <summary>
        /// Header and query-string key names; "cfid" is used both as a header by SetHeaders and as
        /// a query key by GetRegistrationStatus.
        /// </summary>
        public const string AccountRightVersionKeyName = "ar-version";
        public const string TokenKeyName = "token";
        public const string CdfIdKeyName = "cfid";
        public const string VersionQueryStringKeyName = "version";

        private readonly IWebServiceClient _webService;
        private readonly IMSuperServiceErrorHandler _errorHandler;

        public string BaseUrl { get; private set; }
        /// <summary>
        /// Read by SetHeaders on each authenticated call, not at construction, so it can be set or
        /// replaced after the service is built.
        /// </summary>
        public string AuthenticationToken { get; set; }
        /// <summary>
        /// Nullable, so it can be unset while pre-login calls are made; it is formatted into query
        /// strings and URL templates and sent as a header on authenticated calls.
        /// </summary>
        public Guid? CdfId { get; set; }
        public Version ApplicationVersion { get; private set; }

        /// <summary>
        /// Builds the default client used by the two-argument constructor: redirects are followed,
        /// connections are not kept alive, and bodies are handled as JSON.
        /// </summary>
        private static WebServiceClient CreateSuperServiceClient()
        {
            return new WebServiceClient(new WebServiceClientSettings
                                                                   {
                                                                       AllowAutoRedirect = true,
                                                                       KeepAlive = false,
                                                                       Serializer = new JsonWebDataSerializer(true)
                                                                   });
        }

        /// <summary>
        /// Convenience constructor that supplies the default web client and error handler; the
        /// argument checks happen in the overload it chains to.
        /// </summary>
        public MSuperService(string baseUrl, Version appVersion)
            : this(baseUrl, appVersion, CreateSuperServiceClient(), new MSuperServiceErrorHandler())
        {
        }

        /// <summary>
        /// Main constructor, which also accepts any client and error handler that implement the
        /// interfaces; every argument must be non-null, and all endpoint URLs are fixed here.
        /// </summary>
        public MSuperService(string baseUrl, Version appVersion, IWebServiceClient webService, IMSuperServiceErrorHandler errorHandler)
        {
            if (baseUrl == null) throw new ArgumentNullException("baseUrl");
            if (appVersion == null) throw new ArgumentNullException("appVersion");
            if (webService == null) throw new ArgumentNullException("webService");
            if (errorHandler == null) throw new ArgumentNullException("errorHandler");

            _webService = webService;
            _errorHandler = errorHandler;
            BaseUrl = baseUrl;
            ApplicationVersion = appVersion;

            // All endpoints are resolved once against the base URL, so BaseUrl cannot change
            // afterwards without leaving these properties pointing at the old host.
            BatchPaymentsUrl = BuildUrl(baseUrl, "/api/batch_payments");
            BatchPaymentsStatusUrl = BuildUrl(baseUrl, "/api/batch_payments/status");
            SuperannuationProductListUrl = BuildUrl(baseUrl, "/api/super_products");
            ElectronicServiceAddressListUrl = BuildUrl(baseUrl, "/api/electronic_service_addresses");
            CheckRegistrationStatusUrl = BuildUrl(baseUrl, "/api/company_registration_status");
            LiveSuperServiceAvailabilityStatusUrl = BuildUrl(baseUrl, "/api/service_status");
            EmployeesRegistrationUrl = BuildUrl(baseUrl, "/api/employees/batch_create");
            EmployeeRegistrationDetailsUpdateUrl = BuildUrl(baseUrl, "/api/employees/batch_update");
            SelfManagedSuperFundsUrl = BuildUrl(baseUrl, "/api/smsf");
            // This value and AgreementApprovedUrl keep a {0} placeholder that
            // UpdateReversalCompleted and GetIsAgreementApproved fill with string.Format.
            ReversalCompletedUrl = BuildUrl(baseUrl, "/api/batch_payments/{0}/reversal_completed");
            AgreementApprovedUrl = BuildUrl(baseUrl, "/api/registrations/cfid/{0}/agreement_approved");
        }

        #region Url properties

        protected string EmployeesRegistrationUrl { get; private set; }
        protected string EmployeeRegistrationDetailsUpdateUrl { get; private set; }
        protected string BatchPaymentsUrl { get; private set; }
        protected string BatchPaymentsStatusUrl { get; private set; }
        protected string AgreementApprovedUrl { get; private set; }
        protected string SuperannuationProductListUrl { get; private set; }
        /// <summary>
        /// Unlike its neighbours, this one has a protected setter, so a derived class can redirect
        /// the address-list request.
        /// </summary>
        protected string ElectronicServiceAddressListUrl { get; set; }
        protected string CheckRegistrationStatusUrl { get; private set; }
        protected string LiveSuperServiceAvailabilityStatusUrl { get; private set; }
        protected string SelfManagedSuperFundsUrl { get; private set; }
        protected string ReversalCompletedUrl { get; private set; }

        internal static string BuildUrl(string baseUrl, string path)
        {
            return string.Format("{0}/{1}", baseUrl.TrimEnd('/'), path.TrimStart('/'));
        }
        #endregion

        #region IMSuper implementation

        /// <summary>
        /// Creates a new batch payment
        /// </summary>
        /// <param name="payment">Payment details</param>
        /// <returns>Result of creating a payment in the SuperStream service</returns>
        public IMSuperPaymentResult CreateBatchPayment(IMSuperPayment payment)
        {
            // Checked before the try block, so a null payment throws straight to the caller and
            // never reaches the error handler.
            if (payment == null) throw new ArgumentNullException("payment");
            var mapper = new MSuperPaymentMapper();
            // Declared outside the try so the catch block can pass whatever lookup exists to the
            // error handler; if the failure happens while the lookup is being built, the handler
            // receives null.
            IDictionary<int, IList<int>> registrationIdToLineIdsLookup = null;

            try
            {
                // Build a lookup from cesa registration ids to line ids overridden as absent entitlements before we map the transfer records
                registrationIdToLineIdsLookup = mapper.BuildRegistrationIdToLineIdsLookup(payment);
                // The same mapper instance maps the request here and the response below.
                var superPayment = mapper.Map(payment);

                // Authenticated call: the token and cfid headers are added as well as the version
                // header.
                SetHeaders(authenticationRequired: true);
                var response = _webService.Post<MSuperBatchPaymentResponse>(BatchPaymentsUrl, superPayment);

                // Reached only when the post succeeds; the null below is returned only when the
                // error handler returns instead of throwing.
                return mapper.Map(response);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "post super payment to", BatchPaymentsUrl, registrationIdToLineIdsLookup);
            }

            return null;
        }

        /// <summary>
        /// Returns the registration status of the running AccountRight company
        /// </summary>
        /// <returns>Registration status</returns>
        public ILiveServiceRegisterStatus GetRegistrationStatus()
        {
            ILiveServiceRegisterStatus registrationStatus = null;
            try
            {
                // Pre-login call: only the version header is sent, so the company is identified by
                // the cfid query parameter below.
                SetHeaders(authenticationRequired: false);

                // Gives "?cfid=" followed by the Guid in its default hyphenated form; a null CdfId
                // leaves the value after "=" empty.
                string queryString = string.Format("?{0}={1}", CdfIdKeyName, CdfId);
                string urlWithParams = CheckRegistrationStatusUrl + queryString;

                var superServiceRegisterResponse = _webService.Get<SuperServiceRegsitrationStatusResponse>(urlWithParams);
                registrationStatus = new LiveSuperServiceRegistrationStatusMapper().Map(superServiceRegisterResponse);
            }
            catch (Exception ex)
            {
                // The URL reported is the one without the query string.
                _errorHandler.HandleException(ex, "get registration status with ", CheckRegistrationStatusUrl, null);
            }

            return registrationStatus;
        }

        /// <summary>
        /// Returns the Super Service Availability Status of the running AccountRight company
        /// </summary>
        /// <returns>Super Service Availability Status</returns>
        public ISuperServiceAvailabilityStatus GetSuperServiceAvailabilityStatus()
        {
            ISuperServiceAvailabilityStatus serviceAvailabilityStatus = null;
            try
            {
                SetHeaders(authenticationRequired: false); // pre-login service

                string queryString = string.Format("?{0}={1}.{2}", VersionQueryStringKeyName, ApplicationVersion.Major, ApplicationVersion.Minor);
                var urlWithParams = LiveSuperServiceAvailabilityStatusUrl + queryString;

                var superServiceAvailabilityStatusResponse = _webService.Get<SuperServiceAvailabilityStatusResponse>(urlWithParams);
                serviceAvailabilityStatus = new LiveSuperServiceAvailabilityStatusMapper().Map(superServiceAvailabilityStatusResponse);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "get super service availability status with ", LiveSuperServiceAvailabilityStatusUrl, null);
            }

            return serviceAvailabilityStatus;
        }

       /// <summary>
        /// Returns true if the Agreement has been accepted otherwise return false.
        /// </summary>
        /// <returns></returns>
        public bool GetIsAgreementApproved()
        {

            try
            {
                // Fills the {0} slot of the agreement template with the cfid, giving
                // ".../api/registrations/cfid/<guid>/agreement_approved".
                var url = string.Format(AgreementApprovedUrl, CdfId);

                SetHeaders(authenticationRequired: false); // pre-login service

                var superMemberAgreementResponse = _webService.Get<SuperServiceRegistrationAgreementResponse>(url);
                // The boolean comes straight from the response; false below is returned only after
                // a failure the error handler did not rethrow.
                return superMemberAgreementResponse.AgreementApproved;
                
            }
            catch (Exception ex)
            {
                // The unformatted template, still containing {0}, is what gets reported to the
                // error handler.
                _errorHandler.HandleException(ex, "check agreement status", AgreementApprovedUrl, null);
            }

            return false;
        }

        /// <summary>
        /// Creates an authorisation for a batch payment
        /// </summary>
        /// <param name="batchPaymentId">Id of the batch payment to authorise</param>
        /// <returns>Created payment authorisation details</returns>
        /// <exception cref="System.ArgumentNullException">If batchPaymentId is null or empty</exception>
        public IMSuperCreateAuthorisationResult CreateAuthorisation(string batchPaymentId)
        {
            // An empty id counts as missing; this check throws before the try block, so the error
            // handler never sees it.
            if (string.IsNullOrEmpty(batchPaymentId)) throw new ArgumentNullException("batchPaymentId");

            // For id "42" this yields ".../api/batch_payments/42/authorisations".
            var url = string.Format("{0}/{1}/authorisations", BatchPaymentsUrl, batchPaymentId);

            try
            {
                var mapper = new MSuperAuthorisationMapper();
            
                SetHeaders(authenticationRequired: true);
                // The post has no body; the batch id in the URL identifies what to authorise.
                var response = _webService.Post<MSuperCreateAuthorisationResponse>(url, null);

                return mapper.Map(response);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "post authorisation to", url, null);
            }

            return null;
        }

        /// <summary>
        /// Verify an authorisation code
        /// </summary>
        /// <param name="batchPaymentId">Id of the batch payment in which to verify the authorisation</param>
        /// <param name="authorisationId">Id of the authorisation to be verified</param>
        /// <param name="authorisationCode">Authorisation code to be verified</param>
        /// <returns>Result of the verification</returns>
        public IMSuperVerifyAuthorisationResult VerifyAuthorisation(string batchPaymentId, string authorisationId, string authorisationCode)
        {
            // All three values are needed to build the URL and the request body, and each empty or
            // null value is rejected before any request is made.
            if (string.IsNullOrEmpty(batchPaymentId)) throw new ArgumentNullException("batchPaymentId");
            if (string.IsNullOrEmpty(authorisationId)) throw new ArgumentNullException("authorisationId");
            if (string.IsNullOrEmpty(authorisationCode)) throw new ArgumentNullException("authorisationCode");

            // For batch "42" and authorisation "7" this yields
            // ".../api/batch_payments/42/authorisations/7/verify".
            var url = string.Format("{0}/{1}/authorisations/{2}/verify", BatchPaymentsUrl, batchPaymentId, authorisationId);

            try
            {
                var mapper = new MSuperAuthorisationMapper();
                // Wraps the code into the request body, which is serialized under the "sms_code"
                // key by MSuperAuthorisationRequest.
                var authorisationRequest = mapper.Map(authorisationCode);

                SetHeaders(authenticationRequired: true);
                // Verification uses PUT, unlike creating the authorisation, which uses POST.
                var response = _webService.Put<MSuperVerifyAuthorisationResponse>(url, authorisationRequest);

                return mapper.Map(response);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "verify authorisation with", url, null);
            }

            return null;
        }

        /// <summary>
        /// Returns the Superannuation Fund Product list of the running AccountRights Company
        /// </summary>
        /// <returns>Superannauation Fund Product list</returns>
        public ISuperannuationProductListResult GetSuperannuationProductList()
        {
            ISuperannuationProductListResult superannuationProductListResult = null;
            try
            {
                // Pre-login call: the product list is fetched with only the version header.
                SetHeaders(authenticationRequired: false);
                
                var response = _webService.Get<MSuperannuationProductListResponse>(SuperannuationProductListUrl);
                superannuationProductListResult = new MSuperannuationProductListMapper().Map(response);

            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "retrieve Superannauation Product List from", SuperannuationProductListUrl, null);
            }

            return superannuationProductListResult;
        }

       /// <summary>
        /// Returns the Electronic Service Address of the running AccountRights Company
        /// </summary>
        /// <returns>Electronic Service Address list</returns>
        public IMSuperElectronicServiceAddressResult GetElectronicServiceAddresses()
        {
            IMSuperElectronicServiceAddressResult electronicServiceAddressListResult = null;
            try
            {
                // Also a pre-login call; the URL comes from the one endpoint property that derived
                // classes may reassign.
                SetHeaders(authenticationRequired: false);
                
                var response = _webService.Get<MSuperElectronicServiceAddressListResponse>(ElectronicServiceAddressListUrl);
                electronicServiceAddressListResult = new MSuperElectronicServiceAddressListMapper().Map(response);

            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "retrieve Electronic Service Address List from", ElectronicServiceAddressListUrl, null);
            }

            return electronicServiceAddressListResult;
        }

        /// <summary>
        /// Registers a employee and their pay conditions in the SuperStream system
        /// </summary>
        /// <param name="employeeList">List of employees to be registered</param>
        /// <returns>Result of performing the employee registration</returns>
        public IMSuperEmployeeRegistrationResult RegisterNewEmployees(IList<IPaySuperEmployeeRegistrationProjection> employeeList)
        {
            // An empty list is rejected with the same exception as a null one, so a batch create
            // is never sent with no employees.
            if (employeeList == null || !employeeList.Any()) throw new ArgumentNullException("employeeList");

            try
            {
                // The same mapper builds the request and maps the response.
                var mapper = new RegisterEmployeesMapper();
                var request = mapper.Map(employeeList);

                SetHeaders(authenticationRequired: true);
                var response = _webService.Post<RegisterEmployeesResponse>(EmployeesRegistrationUrl, request);
                return mapper.Map(response);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "post employee registration to", EmployeesRegistrationUrl, null);
            }

            return null;
        }

        /// <summary>
        /// Updates the registration details of employees in the SuperStream system
        /// </summary>
        /// <param name="employeeList">List of employees to be updated</param>
        public void UpdateEmployeeDetails(IList<IPaySuperEmployeeRegistrationProjection> employeeList)
        {
            // Same guard as registration: null and empty lists both throw before any request.
            if (employeeList == null || !employeeList.Any()) throw new ArgumentNullException("employeeList");

            try
            {
                // Reuses the registration mapper, so an update sends the same body shape as a
                // create, only to the batch_update endpoint.
                var mapper = new RegisterEmployeesMapper();
                var request = mapper.Map(employeeList);

                SetHeaders(authenticationRequired: true);
                // The response body is read as a string and discarded; only an exception signals
                // failure.
                _webService.Put<string>(EmployeeRegistrationDetailsUpdateUrl, request);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "put employee registration to", EmployeeRegistrationDetailsUpdateUrl, null);
            }
        }

        /// <summary>
        /// Calls SuperStream Core to update the matching batch payment record to indicate that reversal has been completed.
        /// 
        /// This should be called after the reversal transaction has been posted into Paypacket.
        /// The SuperStream Core will then move the batch back into "calculated" state such that users can make any necessary updates.
        /// </summary>
        /// <param name="batchPaymentId">The batch payment ID to complete reversal with</param>
        public void UpdateReversalCompleted(string batchPaymentId)
        {
            // Fills the {0} slot, so batch "42" gives
            // ".../api/batch_payments/42/reversal_completed".
            var url = String.Format(ReversalCompletedUrl, batchPaymentId);

            try
            {
                SetHeaders(authenticationRequired: true);
                // Sends a PUT with no body; the URL alone marks the reversal as completed.
                _webService.Put<string>(url, null);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "update reversal completed to ", url, null);
            }
        }

        /// <summary>
        /// Retrieves the current status of batch payments from SuperStream Core.
        /// </summary>
        /// <param name="batchPaymentIds">List of batch payment IDs</param>
        /// <returns>List of statuses</returns>
        public IMSuperBatchPaymentGetStatusResult GetBatchStatus(IList<int> batchPaymentIds)
        {
            // A null or empty id list throws before any request is made.
            if (batchPaymentIds == null || batchPaymentIds.Count == 0) throw new ArgumentNullException("batchPaymentIds");

            try
            {
                // The ids are joined with commas: [3, 7, 12] gives "?ids=3,7,12" appended to the
                // status URL.
                string url = String.Format("{0}?ids={1}", BatchPaymentsStatusUrl, string.Join(",", batchPaymentIds));

                var mapper = new MSuperBatchPaymentStatusMapper();

                SetHeaders(authenticationRequired: true);
                var response = _webService.Get<MSuperBatchPaymentStatusResponse>(url);

                return mapper.Map(response);
            }
            catch (Exception ex)
            {
                // The URL reported is the one without the id list.
                _errorHandler.HandleException(ex, "Error retrieving batch status", BatchPaymentsStatusUrl, null);
            }

            return null;
            
        }

        /// <summary>
        /// Shared by every request; it must run before each call because the token or cfid may have
        /// changed since the previous one.
        /// </summary>
        private void SetHeaders(bool authenticationRequired)
        {
            // Sends the full four-part version; Version.ToString(4) throws ArgumentException when
            // the build or revision part is undefined, and since each caller runs this inside its
            // try block, that reaches the error handler.
            _webService.SetHeader(AccountRightVersionKeyName, ApplicationVersion.ToString(4));

            // Pre-login calls stop here and add no credentials.
            if (!authenticationRequired) return;
            
            _webService.SetHeader(TokenKeyName, AuthenticationToken);
            // A null CdfId formats as an empty string here.
            _webService.SetHeader(CdfIdKeyName, CdfId.ToString());
        }
        #endregion

        /// <summary>
        /// Fetches the validation errors for one batch and returns just their message text.
        /// </summary>
        public string GetBatchValidationError(string batchPaymentId)
        {
            if (string.IsNullOrEmpty(batchPaymentId)) throw new ArgumentNullException("batchPaymentId");

            // For batch "42" this yields ".../api/batch_payments/42/errors".
            var url = string.Format("{0}/{1}/errors", BatchPaymentsUrl, batchPaymentId);

            try
            {
                SetHeaders(authenticationRequired: true);
                // The response is read as dynamic, so a reply without a "message" member fails at
                // run time and is passed to the error handler.
                var response = _webService.Get<dynamic>(url);

                return response.message.ToString();
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "Get batch validation error with ", url, null);
            }
            
            // The empty string is returned only when the error handler returns after a failure.
            return string.Empty;
        }

        /// <summary>
        /// Registers a self-managed super fund: maps the fund to a request, posts it with
        /// authentication, and maps the reply.
        /// </summary>
        public IMSuperFundRegistrationResult RegisterSuperFund(ISuperannuationFund superFund)
        {
            // Rejected before the try block, so it throws directly rather than going through the
            // error handler.
            if (superFund == null) throw new ArgumentNullException("superFund");

            try
            {
                var mapper = new MSuperFundMapper();
                var request = mapper.Map(superFund);

                SetHeaders(authenticationRequired: true);
                var response = _webService.Post<MSuperRegisterSuperFundResponse>(SelfManagedSuperFundsUrl, request);

                return mapper.Map(response);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex, "post super fund to", SelfManagedSuperFundsUrl, null);
            }

            return null;
        }
    }

    /// <summary>
    /// Plain settable implementation of the verify-authorisation result, holding the batch status
    /// text and its numeric code.
    /// </summary>
    public class MSuperVerifyAuthorisationResult : IMSuperVerifyAuthorisationResult
    {
        public string BatchPaymentStatus { get; set; }
        public int BatchPaymentStatusCode { get; set; }
    }

    /// <summary>
    /// Plain holder for the mapped product list.
    /// </summary>
    public class SuperannuationProductListResult : ISuperannuationProductListResult
    {
        public IEnumerable<ISuperannuationProduct> SuperannuationProductList { get; set; }
    }

    #region Request and Response Objects
    /// <summary>
    /// Envelope for the create-authorisation reply, whose payload sits under the "authorisation"
    /// key.
    /// </summary>
    [DataContract]
    public class MSuperCreateAuthorisationResponse
    {
        [DataMember(Name = "authorisation")]
        public CreateAuthorisationResponse Authorisation { get; set; }
    }

    [DataContract]
    public class CreateAuthorisationResponse
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The batch status comes nested under "_embedded", sharing its shape with the batch
        /// payment reply.
        /// </summary>
        [DataMember(Name = "_embedded")]
        public BatchPaymentResponseEmbedded Embedded { get; set; }

        [DataMember(Name = "email")]
        public string Email { get; set; }             
    }

    /// <summary>
    /// Body for verifying an authorisation; the code is sent under the "sms_code" key.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MSuperAuthorisationRequest
    {
        [DataMember(Name = "sms_code")]
        public string AuthorisationCode { get; set; }
    }

    /// <summary>
    /// Envelope for a new batch; the payload goes under the "batch_payment" key.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MSuperBatchPaymentRequest
    {
        [DataMember(Name = "batch_payment")]
        public BatchPayment BatchPayment { get; set; }
    }

    [Serializable]
    [DataContract]
    public class BatchPayment
    {
        [DataMember(Name = "period_from")]
        public DateTime PeriodFrom { get; set; }

        [DataMember(Name = "period_to")]
        public DateTime PeriodTo { get; set; }

        /// <summary>
        /// Serialized under "contributions_attributes" and holds one entry per employee
        /// contribution.
        /// </summary>
        [DataMember(Name = "contributions_attributes")]
        public SuperContribution[] Contributions { get; set; }
    }

    [Serializable]
    [DataContract]
    public class SuperContribution
    {
        [DataMember(Name = "employee_id")]
        public int EmployeeId { get; set; }

        [DataMember(Name = "contribution_type_code")]
        public string ContributionType { get; set; }

        /// <summary>
        /// Sent as a string under "amount_cents", so it carries the amount in cents rather than a
        /// decimal amount in dollars.
        /// </summary>
        [DataMember(Name = "amount_cents")]
        public string Amount { get; set; }

        /// <summary>
        /// Each contribution carries its own pay period, separate from the batch's overall
        /// period_from and period_to.
        /// </summary>
        [DataMember(Name = "period_from")]
        public DateTime PayPeriodStart { get; set; }

        [DataMember(Name = "period_to")]
        public DateTime PayPeriodEnd { get; set; }
    }

    /// <summary>
    /// Envelope for the create-batch reply, mapped by MSuperPaymentMapper into the payment result.
    /// </summary>
    [DataContract]
    public class MSuperBatchPaymentResponse
    {
        [DataMember(Name = "batch_payment")]
        public BatchPaymentResponse BatchPayment { get; set; }
    }

    [DataContract]
    public class BatchPaymentResponse
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The status of the new batch sits under "_embedded".
        /// </summary>
        [DataMember(Name = "_embedded")]
        public BatchPaymentResponseEmbedded Embedded { get; set; }

        /// <summary>
        /// The reply echoes the company identifier under "cfid" as a plain string.
        /// </summary>
        [DataMember(Name = "cfid")]
        public string CdfId { get; set; }
    }

    [DataContract]
    public class BatchPaymentResponseEmbedded
    {
        [DataMember(Name = "status")]
        public BatchPaymentResponseStatus Status { get; set; }
    }

    /// <summary>
    /// Status shape shared by the batch and authorisation replies: a numeric code with a readable
    /// title.
    /// </summary>
    [DataContract]
    public class BatchPaymentResponseStatus
    {
        [DataMember(Name = "code")]
        public int Code { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }

    }

    /// <summary>
    /// Error reply for a batch: a top-level code, message and status, plus per-employee entries.
    /// </summary>
    [DataContract]
    public class MSuperBatchPaymentErrorResponse
    {
        [DataMember(Name = "code")]
        public int Code { get; set; }
      
        [DataMember(Name = "message")]
        public string Message { get; set; }
              
        [DataMember(Name = "status")]
        public int Status { get; set; }
               
        [DataMember(Name = "errors")]
        public MSuperBatchPaymentErrorEntry[] Errors { get; set; }
    }

    /// <summary>
    /// One validation error tied to an employee id, with its code deserialized into the
    /// ValidationLineErrorCode type.
    /// </summary>
    [DataContract]
    public class MSuperBatchPaymentErrorEntry
    {
        [DataMember(Name = "employee_id")]
        public int EmployeeId { get; set; }
        
        [DataMember(Name = "message")]
        public string Message { get; set; }
        
        [DataMember(Name = "code")]
        public ValidationLineErrorCode Code { get; set; }
    }
    #endregion
}
