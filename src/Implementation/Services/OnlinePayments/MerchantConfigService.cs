/*
 * Retrieves a merchant's online-payment settings and invoice controls from a remote merchant
 * configuration service, and falls back to fixed default results whenever authentication, the
 * remote calls or mapping fail. For payment settings, a client-credential token is acquired first
 * and written into the shared web client's Authorization header. Then the application status,
 * product status and T2P status are fetched in parallel, and the mapper combines them into one
 * result. Invoice controls are fetched in a separate retry loop that acquires a token and calls
 * the controls endpoint on each attempt. Both paths stop retrying on the status codes listed in
 * the no-retry array and return defaults instead of throwing.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments
{
    using VALNEVIK.Huxley.API.ApplicationServices.OnlinePayments;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities.MerchantConfig;
    using VALNEVIK.Huxley.API.Enums;
    using VALNEVIK.Huxley.API.Enums.OnlinePayments;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;
    using VALNEVIK.Huxley.Utilities.Retry;
    using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
    using Valnevik.IdentityModel.Clients.LiveDirectory;
    using VALNEVIK.JalviBex.API;
    using VALNEVIK.JalviBex.API.Container.Services;
    using VALNEVIK.JalviBex.BusinessLayer.API.Services.OnlinePayments;
    using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.Dynamic;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Interacts with the merchant configuration service to retrieve merchant's account settings and configurations.
    /// </summary>
    public class MerchantConfigService : IMerchantConfigService
    {
        /// <summary>
        /// Query parameter name for the serial number in entitlement URLs, used together with
        /// ComplianceRegionKeyName and DataFileGuidKeyName by ConstructOipEntitlementUrl.
        /// </summary>
        public static string SerialNumberKeyName = "serial_number";
        public static string ComplianceRegionKeyName = "region";
        public const string DataFileGuidKeyName = "cdfGuid";
        /// <summary>
        /// Paths are appended straight to _serviceUrl without inserting a separator, so the
        /// configured service URL must already end with one.
        /// </summary>
        public const string MerchantConfigApplicationStatusPath = "oip-entitlement/application";
        public const string MerchantConfigProductStatusPath = "oip-product-entitlement";

        public const string T2pApplicationStatusPath = "t2p-entitlement/application";

        /// <summary>
        /// Query parameter names for the invoice controls URL; their values are bool.ToString()
        /// output, so "True" or "False".
        /// </summary>
        public const string IsNewToPaymentsKeyName = "isNewToPayments";
        public const string IsNewToInvoicesKeyName = "isNewToInvoices";

        /// <summary>
        /// Both retry values are passed to RetryAction; the count handed over is this value plus
        /// one, so 2 configured retries gives 3.
        /// </summary>
        private readonly int _merchantConfigServiceRetryTimes;
        private readonly int _merchantConfigServiceRetryInterval;

        private readonly string _serviceUrl;
        private readonly IOnlinePaymentSettingsMapper _mapper;

        private readonly IWebServiceClient _webService;
        private readonly IAuthenticationContext _authenticationContext;
        private readonly ClientCredential _clientCredential;
        private readonly string _resourceId;
        private readonly ComplianceRegion _complianceRegion;

        /// <summary>
        /// Status codes that ShouldRetry treats as final: a response with any of these goes
        /// straight to the fallback instead of being tried again.
        /// </summary>
        private readonly int[] _statusCodeShouldNotRetry = { 400, 401, 403, 422 };

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Built once per instance by the constructors; every failing call returns this same object
        /// rather than a fresh copy.
        /// </summary>
        private readonly IOnlinePaymentSettingsResult _onlinePaymentSettingsDefault;
        private readonly IInvoiceControlsResult _invoiceControlsDefault;

        /// <summary>
        /// Reads all endpoint, retry and credential settings from the execution context and builds
        /// its own web client and mapper. The compliance region taken from the licence is later
        /// sent on every entitlement request.
        /// </summary>
        public MerchantConfigService(IExecutionContext executionContext)
        {
            // The defaults are built first, before any configuration is read, so they do not
            // depend on settings.
            this._onlinePaymentSettingsDefault = GetOnlinePaymentSettingsByDefault();
            this._invoiceControlsDefault = GetInvoiceControlsByDefault();

            var configurationSettings = executionContext.Configuration;
            var authenticationSettings = configurationSettings.IdamConfigurationSettings;

            _serviceUrl = configurationSettings.MerchantConfigServiceApiUrl;
            _merchantConfigServiceRetryTimes = configurationSettings.MerchantConfigServiceRetryTimes;
            _merchantConfigServiceRetryInterval = configurationSettings.MerchantConfigServiceRetryInterval;

            // A null WebServiceClientSettings is allowed; CreateWebServiceClient then applies its
            // own defaults.
            _webService = CreateWebServiceClient(configurationSettings.WebServiceClientSettings);
            _mapper = new OnlinePaymentSettingsMapper();

            // Authentication information.
            _authenticationContext = new AuthenticationContext(authenticationSettings.AuthorizationServerHost);
            _clientCredential = new ClientCredential(
                    authenticationSettings.ClientId,
                    authenticationSettings.ClientSecret);

            _resourceId = configurationSettings.MerchantConfigServiceResourceId;

            _complianceRegion = executionContext.Licence.ProductProfile.ComplianceRegion;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MerchantConfigService"/> class.
        /// </summary>
        public MerchantConfigService(
            string serviceUrl,
            int retryTimes,
            int retryInterval,
            IWebServiceClient webServiceClient,
            IOnlinePaymentSettingsMapper mapper,
            IAuthenticationContext authenticationContext,
            ClientCredential clientCredential,
            string resourceId,
            ComplianceRegion complianceRegion
        )
        {
            // Takes every collaborator as a parameter instead of reading configuration, so the web
            // client, mapper and authentication context can be supplied from outside.
            _serviceUrl = serviceUrl;
            _merchantConfigServiceRetryTimes = retryTimes;
            _merchantConfigServiceRetryInterval = retryInterval;

            _webService = webServiceClient;
            _mapper = mapper;
            _authenticationContext = authenticationContext;
            _clientCredential = clientCredential;
            _resourceId = resourceId;
            _complianceRegion = complianceRegion;
            _onlinePaymentSettingsDefault = GetOnlinePaymentSettingsByDefault();
            _invoiceControlsDefault = GetInvoiceControlsByDefault();
        }

        /// <summary>
        /// Get Online Payment Settings
        /// </summary>
        /// <param name="businessOperation">The bussiness operation.</param>
        /// <returns>return a bussiness operation</returns>
        public IBusinessOperation GetOnlinePaymentSettings(OnlinePaymentSettingsRequestBusinessOperation businessOperation)
        {
            // Takes the flat settings result and copies its five payment fields into a container,
            // which is then wrapped as a business operation. The result always succeeds, even when
            // the values are only the defaults.
            var containerResult = JalviBexDynamicType<IMerchantConfigContainerResult>.NewInstance();
            var onlinePaymentSettings =
                GetOnlinePaymentSettings(businessOperation.DataFileGuid, businessOperation.SerialNumber);
            containerResult.OnlinePaymentsRegistrationStatus = onlinePaymentSettings.OnlinePaymentsRegistrationStatus;
            containerResult.OipMerchantDefault = onlinePaymentSettings.OipMerchantDefault;
            containerResult.OipBpayMerchantDefault = onlinePaymentSettings.OipBpayMerchantDefault;
            containerResult.SurchargeDefault = onlinePaymentSettings.SurchargeDefault;
            containerResult.T2pApplicationStatus = onlinePaymentSettings.T2pApplicationStatus;

            return new GetMerchantConfigBusinessOperation(containerResult);
        }

        /// <summary>
        /// Get Invoice Controls
        /// </summary>
        /// <param name="businessOperation">The bussiness operation.</param>
        /// <returns>return a bussiness operation</returns>
        public IBusinessOperation GetInvoiceControls(InvoiceControlsRequestBusinessOperation businessOperation)
        {
            // Copies the invoice controls result into a container. IsSuccess is carried over, and
            // it is false when the defaults were returned, so callers can tell a real response
            // from the fallback.
            var containerResult = JalviBexDynamicType<IMerchantConfigContainerResult>.NewInstance();
            var response = GetInvoiceControlsResult(businessOperation.DataFileGuid,
                businessOperation.IsNewToPayment, businessOperation.IsNewToInvoice);
            containerResult.Id = response.Id;
            containerResult.FsClientId = response.FsClientId;
            containerResult.Status = response.Status;
            containerResult.StatusReason = response.StatusReason;
            containerResult.Controls = response.Controls;
            containerResult.IsSuccess = response.IsSuccess;

            return new GetMerchantConfigBusinessOperation(containerResult);
        }

        /// <summary>
        /// Returns true only for a WebServiceException whose status is not in the no-retry list.
        /// For example, 500 or 404 retries, while 422 does not. Any other exception type, such as
        /// an authentication failure, counts as not retryable.
        /// </summary>
        private bool ShouldRetry(Exception e)
        {
            return e is WebServiceException exception &&
                   Array.IndexOf(_statusCodeShouldNotRetry, exception.StatusCode) == -1;
        }

        /// <summary>
        /// Get the online payment settings.
        /// </summary>
        public IOnlinePaymentSettingsResult GetOnlinePaymentSettings(Guid? dataFileGuid, string serialNumber)
        {
            // When no settings can be fetched, there is only one result, the shared default: OIP
            // merchant on, BPAY off, not applied, and no T2P status.
            var defaultSettings = _onlinePaymentSettingsDefault;
            // If acquiring the token throws a non-retryable exception, or retries run out, the
            // fallback gives null, and the method returns the defaults without calling the
            // service.
            var accessToken = FetchWithFallback(() => _authenticationContext
                .AcquireToken(_clientCredential, _resourceId).AccessToken, () => null);

            if (accessToken == null)
                return defaultSettings;

            // The header is set on the shared web client before the three tasks start, because all
            // three requests read it from that same client.
            SetAccessTokenToAuthorizationHeaders(accessToken);

            // Checkmate's card payment settings.
            // This is optional. If this doesn't fail, it means that Checkmate has an entitlement to display
            //   the card settings. However, If the status is never applied, we're going to degrade gracefully here,
            //   default to NeverApplied, and don't throw the exception.
            try
            {
                // A 404 here is turned into NeverApplied inside GetApplicationStatus, so only
                // other failures reach the null fallback.
                var applicationStatusTask = FetchWithFallbackAsync(() => GetApplicationStatus(dataFileGuid, serialNumber), () =>
                {
                    return null;
                });

                // Fetch product status (required)
                var productStatusTask = FetchWithFallbackAsync(() => GetProductStatus(dataFileGuid, serialNumber), () =>
                {
                    return null;
                });

                // T2P is not applicable for all combos — no defaults to avoid contract ambiguity.
                var t2pTask = FetchWithFallbackAsync(() => GetT2pApplicationStatus(dataFileGuid),
                    CreateT2pApplicationStatusNotAvailableResponse);

                // Each task returns its fallback instead of throwing, so waiting on all three
                // normally does not fault. Anything that still escapes, including from the mapper,
                // is caught below.
                Task.WaitAll(applicationStatusTask, productStatusTask, t2pTask);

                var applicationStatusResult = applicationStatusTask.Result;
                var productStatusResult = productStatusTask.Result;
                var t2pApplicationStatusResult = t2pTask.Result;

                // Both application and product status are needed for a mapping. If either one is
                // missing, the whole result falls back to the defaults rather than being partly
                // filled.
                if (applicationStatusResult == null || productStatusResult == null)
                    return defaultSettings;

                return _mapper.Map(applicationStatusResult, productStatusResult, t2pApplicationStatusResult);
            }
            catch (Exception e)
            {
                // Even if it fails, we're going to gracefully degrade the user experience (don't throw the exception for the caller)
                Logger?.Error($"Failed to get online payment settings for {dataFileGuid}. Reason: {e.Message}");
            }

            return defaultSettings;
        }

        /// <summary>
        /// Runs fetch through RetryAction. A non-retryable exception is caught inside the attempt
        /// and returns the fallback at once, ending the retries. A retryable exception escapes to
        /// RetryAction. If RetryAction gives up by throwing, the outer catch also returns the
        /// fallback. For example, three 500 responses lead to the fallback after all attempts,
        /// while a single 401 leads to it on the first attempt. An exception thrown by the fallback
        /// itself is not caught here.
        /// </summary>
        private T FetchWithFallback<T>(Func<T> fetch, Func<T> fallback)
            where T : class
        {
            try
            {
                return new RetryAction(_merchantConfigServiceRetryTimes + 1, _merchantConfigServiceRetryInterval)
                    .Execute(() =>
                    {
                        try
                        {
                            return fetch();
                        }
                        catch (Exception e) when (!ShouldRetry(e))
                        {
                            // Graceful
                            return fallback();
                        }
                    });
            }
            catch
            {
                // Graceful
                return fallback();
            }
        }

        /// <summary>
        /// Runs the whole retry-and-fallback sequence on a task-pool task, so several fetches can
        /// run at the same time and be joined with Task.WaitAll.
        /// </summary>
        private Task<T> FetchWithFallbackAsync<T>(Func<T> fetch, Func<T> fallback)
            where T : class
        {
            return Task.Factory.StartNew(() => FetchWithFallback(fetch, fallback));
        }

        /// <summary>
        /// These public variants call the raw fetch once, with no retry or fallback. Failures other
        /// than the 404 cases handled inside fault the returned task. They also rely on an
        /// Authorization header already set on the shared client.
        /// </summary>
        public Task<ProductStatusResponse> GetProductStatusAsync(Guid? dataFileGuid, string serialNumber)
        {
            return Task.Factory.StartNew(() => GetProductStatus(dataFileGuid, serialNumber));
        }

        public Task<ApplicationStatusResponse> GetApplicationStatusAsync(Guid? dataFileGuid, string serialNumber)
        {
            return Task.Factory.StartNew(() => GetApplicationStatus(dataFileGuid, serialNumber));
        }

        public Task<T2pApplicationStatusResponse> GetT2pApplicationStatusAsync(Guid? dataFileGuid)
        {
            return Task.Factory.StartNew(() => GetT2pApplicationStatus(dataFileGuid));
        }

        private ProductStatusResponse GetProductStatus(Guid? dataFileGuid, string serialNumber)
        {
            // The compliance region is sent as its enum name, taken from ToString().
            var url = ConstructOipEntitlementUrl(
                dataFileGuid, serialNumber, _complianceRegion.ToString(), MerchantConfigProductStatusPath);

            Logger?.Information($"Fetching product status for {dataFileGuid}.");

            // Any WebServiceException propagates from here. FetchWithFallback then decides whether
            // it is retried.
            return _webService.Get<ProductStatusResponse>(url);
        }

        private ApplicationStatusResponse GetApplicationStatus(Guid? dataFileGuid, string serialNumber)
        {
            try
            {
                var url = ConstructOipEntitlementUrl(
                    dataFileGuid, serialNumber, _complianceRegion.ToString(), MerchantConfigApplicationStatusPath);

                Logger?.Information($"Fetching application status for {dataFileGuid}.");

                return _webService.Get<ApplicationStatusResponse>(url);
            }
            catch (WebServiceException exception)
            {
                // A 404 means there is no application record, which is treated as a valid
                // NeverApplied answer rather than an error. All other statuses are rethrown for
                // the retry logic.
                if (exception.StatusCode == 404)
                {
                    Logger?.Information($"No application status found for {dataFileGuid}. This file is never applied.");

                    return new ApplicationStatusResponse
                    {
                        ApplicationStatus = ApplicationStatusType.NeverApplied
                    };
                }

                throw;
            }
        }

        private T2pApplicationStatusResponse GetT2pApplicationStatus(Guid? dataFileGuid)
        {
            try
            {
                var url = ConstructT2pApplicationStatusUrl(dataFileGuid);

                Logger?.Information($"Fetching T2P product status for {dataFileGuid}.");

                return _webService.Get<T2pApplicationStatusResponse>(url);
            }
            catch (WebServiceException exception)
            {
                // A 404 gives the same not-available response as the T2P fallback, so a missing
                // record and a failed fetch look the same to the mapper.
                if (exception.StatusCode == 404)
                {
                    Logger?.Information($"No T2P product status found for {dataFileGuid}.");

                    return CreateT2pApplicationStatusNotAvailableResponse();
                }

                throw;
            }
        }

        /// <summary>
        /// Creates a fresh response on each call, with a null ApplicationStatus meaning that no T2P
        /// status is known.
        /// </summary>
        private static T2pApplicationStatusResponse CreateT2pApplicationStatusNotAvailableResponse()
        {
            return new T2pApplicationStatusResponse
            {
                ApplicationStatus = null
            };
        }

        /// <summary>
        /// Application Service: Return a Get Invoice Controls Result
        /// </summary>
        /// <param name="dataFileGuid">The data file guid.</param>
        /// <param name="isNewToPayments">Whether the data file is new to payments.</param>
        /// <param name="isNewToInvoice">Whether the data file is new to invoices.</param>
        public IInvoiceControlsResult GetInvoiceControlsResult(Guid? dataFileGuid, bool isNewToPayments, bool isNewToInvoice)
        {
            // Unlike the payment settings path, the token is acquired inside each retry attempt,
            // so a token failure is retried or ended under the same ShouldRetry rule as the
            // service call.
            var defaultResult = _invoiceControlsDefault;
            // Written from inside the retry lambda. It stays null if every attempt failed, or if a
            // non-retryable error was swallowed.
            InvoiceControlsResponse invoiceControlsResponse = null;
            try
            {
                new RetryAction(_merchantConfigServiceRetryTimes + 1, _merchantConfigServiceRetryInterval)
                    .Execute(() =>
                {
                    try
                    {
                        var accessToken = _authenticationContext.AcquireToken(_clientCredential, _resourceId);
                        SetAccessTokenToAuthorizationHeaders(accessToken.AccessToken);

                        var productId = "INV";
                        var url = ConstructProductControlsApiUrl(dataFileGuid, productId, isNewToPayments, isNewToInvoice);

                        Logger?.Information($"Fetching invoice controls for {dataFileGuid}.");
                        invoiceControlsResponse = _webService.Get<InvoiceControlsResponse>(url);
                    }
                    catch (Exception e)
                    {
                        Logger?.Error($"Failed during remote fetch (including auth/service calls) for invoice controls {dataFileGuid} and retry. Reason: {e.Message}");
                        if (ShouldRetry(e)) throw;
                    }
                });
            }
            catch (Exception)
            {
                // ignore
            }

            if (invoiceControlsResponse == null)
            {
                return defaultResult;
            }

            // A mapping error also falls back to the default controls instead of reaching the
            // caller.
            try
            {
                return InvoiceControlsResultMapper(invoiceControlsResponse);
            }
            catch (Exception e)
            {
                Logger?.Error($"Mapping failed for invoice controls for {dataFileGuid}. Reason: {e.Message}");
            }

            return defaultResult;
        }

        /// <summary>
        /// Builds a new result from the response and always marks it IsSuccess. A nullable flag
        /// missing from the response becomes false, the opposite of the all-true defaults.
        /// Grace-period fields and ControlFlow are passed through as they are, including nulls. If
        /// Controls is absent, the new controls instance is left as NewInstance created it.
        /// </summary>
        private IInvoiceControlsResult InvoiceControlsResultMapper(InvoiceControlsResponse response)
        {
            IInvoiceControlsResult result = JalviBexDynamicType<IInvoiceControlsResult>.NewInstance();
            result.Controls = JalviBexDynamicType<IInvoiceControls>.NewInstance();
            result.Id = response.Id;
            result.FsClientId = response.FsClientId;
            result.Status = response.Status;
            result.StatusReason = response.StatusReason;
            if (response.Controls != null)
            {
                result.Controls.ShareLink = response.Controls.ShareLink.GetValueOrDefault(false);
                result.Controls.ShareEmail = response.Controls.ShareEmail.GetValueOrDefault(false);
                result.Controls.ExportPdf = response.Controls.ExportPdf.GetValueOrDefault(false);
                result.Controls.ExportDownload = response.Controls.ExportDownload.GetValueOrDefault(false);
                result.Controls.OfflinePayments = response.Controls.OfflinePayments.GetValueOrDefault(false);
                result.Controls.AllowUnverifiedBankAccount = response.Controls.AllowUnverifiedBankAccount.GetValueOrDefault(false);
                result.Controls.GracePeriodInitialDuration = response.Controls.GracePeriodInitialDuration;
                result.Controls.GracePeriodSubmissionDuration = response.Controls.GracePeriodSubmissionDuration;
                result.Controls.GracePeriodStage = response.Controls.GracePeriodStage;
                result.Controls.GracePeriodEndDate = response.Controls.GracePeriodEndDate;
                result.Controls.ControlFlow = response.Controls.ControlFlow;
            }
            result.IsSuccess = true;
            return result;
        }

        /// <summary>
        /// The fallback settings turn keep-alive off, allow redirects, use a JSON serializer and
        /// set a Timeout of 5000.
        /// </summary>
        private static WebServiceClient CreateWebServiceClient(IWebServiceClientSettings webServiceClientSettings)
        {
            // Apply default settings if not provider already.
            var settings = webServiceClientSettings ?? new WebServiceClientSettings
            {
                AllowAutoRedirect = true,
                KeepAlive = false,
                Serializer = new JsonWebDataSerializer(true),
                Timeout = 5000
            };

            return new WebServiceClient(settings);
        }

        private string ConstructOipEntitlementUrl(
            Guid? dataFileGuid,
            string serialNumber,
            string complianceRegionText,
            string servicePath)
        {
            var baseUrl = _serviceUrl + servicePath;
            // A null guid is sent as an empty cdfGuid value, not left out, so the request still
            // carries all three parameters.
            var guidText = dataFileGuid.HasValue ? dataFileGuid.ToString() : string.Empty;

            var guid = new Tuple<string, string>(DataFileGuidKeyName, guidText);
            var sn = new Tuple<string, string>(SerialNumberKeyName, serialNumber);
            var region = new Tuple<string, string>(ComplianceRegionKeyName, complianceRegionText);

            var parameters = new List<Tuple<string, string>> { guid, sn, region };

            return WebServiceClient.FormatUrlWithParameters(baseUrl, parameters);
        }

        private string ConstructT2pApplicationStatusUrl(Guid? dataFileGuid)
        {
            var baseUrl = _serviceUrl + T2pApplicationStatusPath;

            var guidText = dataFileGuid.HasValue ? dataFileGuid.ToString() : string.Empty;

            var parameters = new List<Tuple<string, string>>
            {
                new Tuple<string, string>(DataFileGuidKeyName, guidText),
            };

            return WebServiceClient.FormatUrlWithParameters(baseUrl, parameters);
        }

        private string ConstructProductControlsApiUrl(Guid? dataFileGuid, string productId, bool isNewToPayments, bool isNewToInvoice)
        {
            // The guid is put into the path. A null guid becomes an empty segment, giving
            // "account//product", and productId is always "INV" here.
            var baseUrl = $"{_serviceUrl}api/v1/account/{dataFileGuid}/product/{productId}/controls";

            var newToPayments = new Tuple<string, string>(IsNewToPaymentsKeyName, isNewToPayments.ToString());
            var newToInvoice = new Tuple<string, string>(IsNewToInvoicesKeyName, isNewToInvoice.ToString());

            var parameters = new List<Tuple<string, string>> { newToPayments, newToInvoice };

            return WebServiceClient.FormatUrlWithParameters(baseUrl, parameters);
        }

        private void SetAccessTokenToAuthorizationHeaders(string accessToken)
        {
            // Replaces the header on the shared web client, so the most recent token set is the
            // one every later request on this instance sends.
            _webService.SetHeader("Authorization", "Bearer " + accessToken);
        }

        /// <summary>
        /// Defaults used whenever payment settings cannot be fetched or mapped: OIP merchant on,
        /// BPAY off, not signed up for surcharging, NotApplied, and T2P status None.
        /// </summary>
        private IMerchantConfigContainerResult GetOnlinePaymentSettingsByDefault()
        {
            var containerResult = JalviBexDynamicType<IMerchantConfigContainerResult>.NewInstance();
            containerResult.OipMerchantDefault = true;
            containerResult.OipBpayMerchantDefault = false;
            containerResult.SurchargeDefault = CustomerPaymentSurchargingRegistrationStatus.NotSignedUpForStripe;
            containerResult.OnlinePaymentsRegistrationStatus = OnlinePaymentsRegistrationStatus.NotApplied;
            containerResult.T2pApplicationStatus = T2pApplicationStatusType.None;
            return containerResult;
        }

        /// <summary>
        /// Defaults used when invoice controls cannot be fetched or mapped: every sharing, export
        /// and payment flag is true, and identifiers and grace-period data are null. IsSuccess
        /// stays false, which is how callers can detect that this fallback was used.
        /// </summary>
        private IMerchantConfigContainerResult GetInvoiceControlsByDefault()
        {
            var containerResult = JalviBexDynamicType<IMerchantConfigContainerResult>.NewInstance();
            containerResult.Controls = JalviBexDynamicType<IInvoiceControls>.NewInstance();
            containerResult.Id = null;
            containerResult.FsClientId = null;
            containerResult.Status = null;
            containerResult.StatusReason = null;
            containerResult.Controls.ShareLink = true;
            containerResult.Controls.ShareEmail = true;
            containerResult.Controls.ExportPdf = true;
            containerResult.Controls.ExportDownload = true;
            containerResult.Controls.OfflinePayments = true;
            containerResult.Controls.AllowUnverifiedBankAccount = true;
            containerResult.Controls.GracePeriodInitialDuration = null;
            containerResult.Controls.GracePeriodSubmissionDuration = null;
            containerResult.Controls.GracePeriodStage = null;
            containerResult.Controls.GracePeriodEndDate = null;
            containerResult.Controls.ControlFlow = null;
            containerResult.IsSuccess = false;
            return containerResult;
        }
    }
}
