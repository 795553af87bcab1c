/*
 * Exercises the merchant-configuration, PayDirect, feature-switch and payment-information services
 * against in-process web endpoints, which xUnit shares across every test in the class through the
 * class fixture. Each endpoint test seeds the fixture's dictionaries (merchant accounts, PayDirect
 * applications, feature switches) under a fresh Guid or identifier. It then builds the service
 * through a private helper aimed at the fixture's URLs and asserts on the mapped result. The
 * shared fixture and the static toggle-client settings are never cleared, so tests keep apart by
 * keying their data with new Guids. The payment-information tests use no endpoints; they feed JSON
 * rule strings and text items to the validation service and check the status and reasons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevik.IdentityModel.Clients.LiveDirectory;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.CompanyFile;
using VALNEVIK.Huxley.Utilities.JalviBex.FeatureToggleClient;
using VALNEVIK.Huxley.Utilities.JalviBex.WebServices;
using VALNEVIK.JalviBex.API.Container.Services;
using VALNEVIK.JalviBex.API.Implementation;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.FeatureToggle;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.OnlinePayments;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PayDirect;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Stubs.WebServices;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// Online payments, PayDirect and feature flags against the loopback stand-in; payment-information checks.
    /// </summary>
    public class OnlinePaymentsTests : IClassFixture<LoopbackWebServices>
    {
        /// <summary>
        /// One enabled rule for the AccountNumber target, whose regex matches a whole word of 6 to
        /// 10 digits and whose SpecificValues adds the literal IBAN. The string is escaped twice,
        /// once for C# and once for JSON, so the pattern reaches the service as \b\d{6,10}\b.
        /// </summary>
        private const string AccountNumberRule = "[{\"IsEnabled\":true,\"TargetType\":\"AccountNumber\",\"RegexPattern\":\"\\\\b\\\\d{6,10}\\\\b\",\"SpecificValues\":[\"IBAN\"]}]";

        private readonly LoopbackWebServices _services;

        public OnlinePaymentsTests(LoopbackWebServices services)
        {
            _services = services;
            // xUnit builds a new instance of the class for each test, so these static client
            // settings are written again every time; the feature-toggle tests below rely on them
            // pointing at the fixture's switch endpoint and key.
            SplitToggleClient.ServiceUrl = services.FeatureSwitchUrl;
            SplitToggleClient.ApiKey = LoopbackWebServices.FeatureSwitchApiKey;
        }

        /// <summary>Nothing listens there (as in the STP tests).</summary>
        private const string ClosedPortUrl = "http://127.0.0.1:1/";

        /// <summary>
        /// Configures the service with the fixture's merchant-config endpoint, the sign-in host and
        /// a fixed client credential. A resourceId other than the fixture's merchant-config
        /// resource asks for a token meant for another service, which the refusal tests use. A url
        /// overrides the endpoint, for example with the closed port. New&lt;T&gt; comes from
        /// CompanyFileContext through the static using.
        /// </summary>
        private MerchantConfigService MerchantConfig(string resourceId = LoopbackWebServices.MerchantConfigResource, string url = null)
        {
            var settings = New<IHuxleyConfigurationSettings>();
            settings.MerchantConfigServiceApiUrl = url ?? _services.MerchantConfigUrl;
            settings.MerchantConfigServiceResourceId = resourceId;
            settings.IdamConfigurationSettings = New<IIdamConfigurationSettings>();
            settings.IdamConfigurationSettings.AuthorizationServerHost = _services.SignInUrl;
            settings.IdamConfigurationSettings.ClientId = "jalvibex";
            settings.IdamConfigurationSettings.ClientSecret = "secret";
            var licence = New<ICompanyFileLicence>();
            licence.ProductProfile = New<IProductProfile>();
            return new MerchantConfigService(new ExecutionContext { Configuration = settings, Licence = licence });
        }

        /// <summary>
        /// Asks for the settings of one file with serial number SN-1 and unwraps the result; the
        /// cast throws InvalidCastException if the returned operation is not a
        /// GetMerchantConfigBusinessOperation.
        /// </summary>
        private IMerchantConfigContainerResult OnlinePaymentSettings(Guid file, string resourceId = LoopbackWebServices.MerchantConfigResource) =>
            ((GetMerchantConfigBusinessOperation)MerchantConfig(resourceId)
                .GetOnlinePaymentSettings(new OnlinePaymentSettingsRequestBusinessOperation(file, "SN-1"))).Result;

        /// <summary>
        /// No account is seeded for the new Guid, so these are the values for a file the service
        /// holds nothing about. Note that OipBpayMerchantDefault is null here but false in the
        /// refused-token case below.
        /// </summary>
        [Fact]
        public void GetOnlinePaymentSettings_for_a_file_never_signed_up_is_not_applied()
        {
            var result = OnlinePaymentSettings(Guid.NewGuid());

            Assert.Equal(OnlinePaymentsRegistrationStatus.NotApplied, result.OnlinePaymentsRegistrationStatus);
            Assert.True(result.OipMerchantDefault);
            Assert.Null(result.OipBpayMerchantDefault);
            Assert.Equal(CustomerPaymentSurchargingRegistrationStatus.NotApplied, result.SurchargeDefault);
            Assert.Equal(T2pApplicationStatusType.NA, result.T2pApplicationStatus);
        }

        /// <summary>
        /// With VERIFIED and ACTIVE, eligibility true and no merchant toggle gives ProductActive,
        /// while a toggle of false turns it into ProductInactive. An INACTIVE product or a missing
        /// eligibility gives Declined even when the application is verified. IN_REVIEW gives
        /// InReview, DECLINED gives Declined despite an ACTIVE product, and DRAFT gives NotApplied.
        /// </summary>
        [Theory]
        [InlineData("VERIFIED", "ACTIVE", true, null, OnlinePaymentsRegistrationStatus.ProductActive)]
        [InlineData("VERIFIED", "ACTIVE", true, false, OnlinePaymentsRegistrationStatus.ProductInactive)]
        [InlineData("VERIFIED", "INACTIVE", true, true, OnlinePaymentsRegistrationStatus.Declined)]
        [InlineData("VERIFIED", "ACTIVE", null, true, OnlinePaymentsRegistrationStatus.Declined)]
        [InlineData("IN_REVIEW", "NOT_AVAILABLE", true, null, OnlinePaymentsRegistrationStatus.InReview)]
        [InlineData("DECLINED", "ACTIVE", true, null, OnlinePaymentsRegistrationStatus.Declined)]
        [InlineData("DRAFT", "NOT_AVAILABLE", false, null, OnlinePaymentsRegistrationStatus.NotApplied)]
        public void GetOnlinePaymentSettings_combines_application_product_and_eligibility(
            string application, string product, bool? eligible, bool? merchantToggle, OnlinePaymentsRegistrationStatus expected)
        {
            var file = Guid.NewGuid();
            _services.MerchantAccounts[file] = new MerchantAccount
            {
                ApplicationStatus = application, ProductStatus = product, HasOipEligibility = eligible, MerchantToggle = merchantToggle
            };

            Assert.Equal(expected, OnlinePaymentSettings(file).OnlinePaymentsRegistrationStatus);
        }

        /// <summary>
        /// The file is fully active, so the per-file defaults pass through: a surcharge flag of
        /// true maps to ApplySurcharge and false to NeverApply, and the T2P text maps to the
        /// matching enum member.
        /// </summary>
        [Theory]
        [InlineData(true, "VERIFIED", CustomerPaymentSurchargingRegistrationStatus.ApplySurcharge, T2pApplicationStatusType.Verified)]
        [InlineData(false, "IN_REVIEW", CustomerPaymentSurchargingRegistrationStatus.NeverApply, T2pApplicationStatusType.InReview)]
        [InlineData(false, "DECLINED", CustomerPaymentSurchargingRegistrationStatus.NeverApply, T2pApplicationStatusType.Declined)]
        public void GetOnlinePaymentSettings_carries_the_signed_up_file_defaults(
            bool surcharge, string t2p, CustomerPaymentSurchargingRegistrationStatus expectedSurcharge, T2pApplicationStatusType expectedT2p)
        {
            var file = Guid.NewGuid();
            _services.MerchantAccounts[file] = new MerchantAccount
            {
                ApplicationStatus = "VERIFIED", ProductStatus = "ACTIVE", HasOipEligibility = true, OipMerchantDefault = false,
                OipBpayMerchantDefault = true, SurchargeDefault = surcharge, T2pApplicationStatus = t2p
            };

            var result = OnlinePaymentSettings(file);

            Assert.Equal(OnlinePaymentsRegistrationStatus.ProductActive, result.OnlinePaymentsRegistrationStatus);
            Assert.False(result.OipMerchantDefault);
            Assert.True(result.OipBpayMerchantDefault);
            Assert.Equal(expectedSurcharge, result.SurchargeDefault);
            Assert.Equal(expectedT2p, result.T2pApplicationStatus);
        }

        /// <summary>
        /// An active account is seeded, but the token is requested for another-service, so the
        /// account should not be read. The expected values form the fixed fallback set. It differs
        /// from the never-signed-up set in OipBpayMerchantDefault, SurchargeDefault and
        /// T2pApplicationStatus.
        /// </summary>
        [Fact]
        public void GetOnlinePaymentSettings_gives_the_fixed_defaults_when_the_service_refuses_the_token()
        {
            var file = Guid.NewGuid();
            _services.MerchantAccounts[file] = new MerchantAccount { ApplicationStatus = "VERIFIED", ProductStatus = "ACTIVE", HasOipEligibility = true };

            var result = OnlinePaymentSettings(file, "another-service");

            Assert.Equal(OnlinePaymentsRegistrationStatus.NotApplied, result.OnlinePaymentsRegistrationStatus);
            Assert.True(result.OipMerchantDefault);
            Assert.False(result.OipBpayMerchantDefault);
            Assert.Equal(CustomerPaymentSurchargingRegistrationStatus.NotSignedUpForStripe, result.SurchargeDefault);
            Assert.Equal(T2pApplicationStatusType.None, result.T2pApplicationStatus);
        }

        /// <summary>
        /// Only shareLink and exportPdf are held. Every other boolean flag is expected to read
        /// false, and the numeric gracePeriodInitialDuration of 14 comes through as an int. The two
        /// booleans passed in the request are not asserted on.
        /// </summary>
        [Fact]
        public void GetInvoiceControls_returns_the_flags_the_service_holds_and_false_for_the_rest()
        {
            var file = Guid.NewGuid();
            _services.MerchantAccounts[file] = new MerchantAccount
            {
                InvoiceControls = new Dictionary<string, object> { ["shareLink"] = true, ["exportPdf"] = false, ["gracePeriodInitialDuration"] = 14 }
            };

            var result = ((GetMerchantConfigBusinessOperation)MerchantConfig()
                .GetInvoiceControls(new InvoiceControlsRequestBusinessOperation(file, true, false))).Result;

            Assert.True(result.IsSuccess);
            Assert.Equal(file, result.Id);
            Assert.True(result.Controls.ShareLink);
            Assert.False(result.Controls.ExportPdf);
            Assert.False(result.Controls.ShareEmail || result.Controls.ExportDownload || result.Controls.OfflinePayments || result.Controls.AllowUnverifiedBankAccount);
            Assert.Equal(14, result.Controls.GracePeriodInitialDuration);
        }

        [Theory]
        [InlineData("unreachable")]
        [InlineData("token refused")]
        [InlineData("no controls held")]
        public void GetInvoiceControls_fails_open_with_every_flag_true_and_IsSuccess_false(string failure)
        {
            var file = Guid.NewGuid();
            // There are three failure routes: the closed port, a refused token, and an account
            // whose InvoiceControls is null. The first two seed an empty dictionary, so only the
            // chosen failure differs between the rows.
            _services.MerchantAccounts[file] = new MerchantAccount { InvoiceControls = failure == "no controls held" ? null : new Dictionary<string, object>() };
            var service = failure == "unreachable" ? MerchantConfig(url: ClosedPortUrl)
                : failure == "token refused" ? MerchantConfig("another-service") : MerchantConfig();

            // Calls GetInvoiceControlsResult directly rather than through the business operation.
            // On failure every flag is expected true, with IsSuccess false and Id null, which is
            // the opposite of the success case where flags that are not held read false.
            var result = service.GetInvoiceControlsResult(file, false, false);

            Assert.False(result.IsSuccess);
            var controls = result.Controls;
            Assert.True(controls.ShareLink && controls.ShareEmail && controls.ExportPdf && controls.ExportDownload && controls.OfflinePayments && controls.AllowUnverifiedBankAccount);
            Assert.Null(result.Id);
        }

        /// <summary>
        /// The client gets a JSON serializer, an error handler whose default status is
        /// Unregistered, the fixture's sign-in authority and the same client credential. The url
        /// and resourceId parameters can be overridden to force failures.
        /// </summary>
        private PayDirectOnlineService PayDirect(string url = null, string resourceId = LoopbackWebServices.PayDirectResource) =>
            new PayDirectOnlineService(url ?? _services.PayDirectUrl,
                new WebServiceClient(new WebServiceClientSettings { Serializer = new JsonWebDataSerializer(true) }),
                new PayDirectOnlineServiceErrorHandler(PayDirectRegistrationStatus.Unregistered), new PayDirectRegistrationStatusMapper(),
                new AuthenticationContext(_services.SignInUrl), new ClientCredential("jalvibex", "secret"), resourceId);

        /// <summary>
        /// A file with no application, or one marked NeverApplied, is Unregistered. Any applied
        /// state, pending or active, maps to RegisteredButNoBankInformationProvided.
        /// </summary>
        [Theory]
        [InlineData(null, PayDirectRegistrationStatus.Unregistered)]
        [InlineData("NeverApplied", PayDirectRegistrationStatus.Unregistered)]
        [InlineData("ApplicationPending", PayDirectRegistrationStatus.RegisteredButNoBankInformationProvided)]
        [InlineData("ServiceActive", PayDirectRegistrationStatus.RegisteredButNoBankInformationProvided)]
        public void GetRegistrationStatus_is_registered_once_the_file_has_applied(string application, PayDirectRegistrationStatus expected)
        {
            var file = Guid.NewGuid();
            // A null application leaves the file with no entry at all, unlike the NeverApplied
            // row, which stores a value.
            if (application != null)
            {
                _services.PayDirectApplications[file] = application;
            }

            Assert.Equal(expected, PayDirect().GetRegistrationStatus(file, "SN-1").PayDirectRegistrationStatus);
        }

        /// <summary>
        /// Each row forces one failure: an empty serial number gives BadRequest, a token for
        /// another service gives OtherHTTPStatusCodes, and the closed port gives GeneralException.
        /// The url column acts only as a switch, because any non-null value selects ClosedPortUrl.
        /// </summary>
        [Theory]
        [InlineData("", null, null, ExceptionCodes.PayDirectOnlineServiceBadRequest)]
        [InlineData("SN-1", "another-service", null, ExceptionCodes.PayDirectOnlineServiceOtherHTTPStatusCodes)]
        [InlineData("SN-1", null, "unreachable", ExceptionCodes.PayDirectOnlineServiceGeneralException)]
        public void GetRegistrationStatus_failures_become_coded_PayDirect_exceptions(string serialNumber, string resourceId, string url, ExceptionCodes expected)
        {
            var service = PayDirect(url == null ? null : ClosedPortUrl, resourceId ?? LoopbackWebServices.PayDirectResource);

            var exception = Assert.Throws<HuxleyPayDirectOnlineServiceException>(() => service.GetRegistrationStatus(Guid.NewGuid(), serialNumber));

            Assert.Equal(expected, exception.Code);
            // In all three rows the exception is expected to carry the handler's default status,
            // Unregistered, as an int.
            Assert.Equal((int)PayDirectRegistrationStatus.Unregistered, exception.CurrentRegistrationStatus);
        }

        /// <summary>
        /// The switch is on and carries Limit=5. For a non-cloud file, IsEnabled is expected to
        /// read "False" and Limit to be absent. For a cloud file, both come through. The values are
        /// strings, hence "True" and "False".
        /// </summary>
        [Theory]
        [InlineData(false, "False")]
        [InlineData(true, "True")]
        public void GetFeatureSettings_reads_the_switch_for_cloud_files_only(bool isCloudOnlineFile, string expected)
        {
            // A fresh identifier keeps this switch apart from other tests that use the shared
            // fixture.
            var identifier = Guid.NewGuid().ToString();
            _services.SetFeature(identifier, "OnlineInvoicePayments", true, new Dictionary<string, object> { ["Limit"] = "5" });
            var container = New<IFeatureToggleContainer>();
            container.Identifier = identifier;
            container.Feature = "OnlineInvoicePayments";

            var result = (GetFeatureSettingsViaFeatureToggleServiceBusinessOperation)new FeatureToggleService()
                .GetFeatureSettings(new GetFeatureSettingsBusinessOperation(container, isCloudOnlineFile));

            Assert.Equal(expected, result.Result.FeatureSettingsDict["IsEnabled"]);
            Assert.Equal(isCloudOnlineFile, result.Result.FeatureSettingsDict.ContainsKey("Limit"));
        }

        /// <summary>
        /// With the right key, Limit is merged in beside IsEnabled. With a wrong key, the client is
        /// expected to report IsEnabled as "False" and leave out Limit, rather than throw.
        /// </summary>
        [Theory]
        [InlineData(LoopbackWebServices.FeatureSwitchApiKey, "True", "5")]
        [InlineData("wrong-key", "False", null)]
        public void FeatureToggleClient_merges_the_settings_or_reports_off_on_any_failure(string apiKey, string expected, string limit)
        {
            _services.SetFeature("SN-2", "BankFeeds", true, new Dictionary<string, object> { ["Limit"] = "5" });

            // This client takes its own URL, key and identifier SN-2, separate from the static
            // SplitToggleClient settings.
            var settings = new FeatureToggleClient(_services.FeatureSwitchUrl, apiKey, "SN-2").GetFeature("BankFeeds");

            Assert.Equal(expected, settings["IsEnabled"]);
            Assert.Equal(limit, settings.TryGetValue("Limit", out var value) ? value : null);
        }

        /// <summary>
        /// Builds one item per content string, all of the same resource type, with ResourceIds R0,
        /// R1 and so on by position. The rule and ignore-rule JSON are set on the configuration
        /// passed to the request.
        /// </summary>
        private static PaymentValidationResultBusinessOperation CheckPaymentInformation(string rules, string ignoreRules,
            PaymentResourceType resourceType, params string[] contents)
        {
            var settings = New<IHuxleyConfigurationSettings>();
            settings.PaymentInformationIdentificationRules = rules;
            settings.PaymentInformationIgnoreRules = ignoreRules;
            var items = contents.Select((content, i) => new PaymentValidationItem { ResourceType = resourceType, ResourceId = "R" + i, ValidationContent = content }).ToList();
            return (PaymentValidationResultBusinessOperation)new PaymentValidationService()
                .ProcessRequest(new PaymentValidationRequestBusinessOperation(settings, items, Guid.NewGuid(), "Invoices", "Send"));
        }

        [Fact]
        public void ProcessRequest_reports_where_account_number_like_text_is_found()
        {
            // Only the second text holds an 8-digit word, so exactly one reason is expected, and
            // it names R1. In these tests Pass means payment information was found and Fail means
            // none was.
            var result = CheckPaymentInformation(AccountNumberRule, null, PaymentResourceType.InvoiceComment,
                "Thank you for your business.", "Please pay into account 12345678.");

            Assert.Equal(PaymentIdentificationStatus.Pass, result.Status);
            var reason = Assert.Single(result.Reasons);
            Assert.Equal("R1", reason.ResourceId);
            Assert.Equal(PaymentResourceType.InvoiceComment, reason.ResourceType);
            Assert.Equal("There is payment information in invoice comment.", reason.Message);
        }

        /// <summary>
        /// Rule sets for the theory below, looked up by their label; each is a JSON array of rules
        /// with IsEnabled, TargetType and a RegexPattern, a SpecificValues list, or both.
        /// </summary>
        private static readonly Dictionary<string, string> Rules = new Dictionary<string, string>
        {
            ["account number"] = AccountNumberRule,
            ["disabled"] = "[{\"IsEnabled\":false,\"TargetType\":\"AccountNumber\",\"RegexPattern\":\"\\\\d+\"}]",
            ["unknown target type"] = "[{\"IsEnabled\":true,\"TargetType\":\"Bsb\",\"RegexPattern\":\"\\\\d{3}-\\\\d{3}\"}]",
            ["two for one target type"] = "[{\"IsEnabled\":true,\"TargetType\":\"AccountNumber\",\"RegexPattern\":\"\\\\d{6}\"},{\"IsEnabled\":true,\"TargetType\":\"AccountNumber\",\"SpecificValues\":[\"BSB\"]}]",
            ["broken regex"] = "[{\"IsEnabled\":true,\"TargetType\":\"AccountNumber\",\"RegexPattern\":\"(\\\\d{6}\"}]",
            ["ignore ABN"] = "[{\"IsEnabled\":true,\"TargetType\":\"AccountNumber\",\"SpecificValues\":[\"ABN\"]}]",
            ["ignore ABN, disabled"] = "[{\"IsEnabled\":false,\"TargetType\":\"AccountNumber\",\"SpecificValues\":[\"ABN\"]}]",
            ["ignore phone, any target"] = "[{\"IsEnabled\":true,\"TargetType\":\"Postcode\",\"RegexPattern\":\"ph(one)?\"}]",
        };

        /// <summary>
        /// The lower-case "iban" is still expected to match the IBAN value. ABN 12345678 hits the
        /// digit rule, but the enabled ABN ignore rule cancels the hit, while the disabled one does
        /// not. The phone ignore rule cancels a hit even though its target type is Postcode. A
        /// disabled rule finds nothing, and the Bsb target still finds 062-000. The two-for-one set
        /// gives Fail although \d{6} would match 062000, and a pattern with an unclosed group gives
        /// Fail rather than an exception.
        /// </summary>
        [Theory]
        [InlineData("account number", null, "Thank you for your business.", PaymentIdentificationStatus.Fail)]
        [InlineData("account number", null, "Pay to iban: GB29 NWBK", PaymentIdentificationStatus.Pass)]
        [InlineData("account number", "ignore ABN", "ABN 12345678", PaymentIdentificationStatus.Fail)]
        [InlineData("account number", "ignore ABN, disabled", "ABN 12345678", PaymentIdentificationStatus.Pass)]
        [InlineData("account number", "ignore phone, any target", "Phone 0298765432", PaymentIdentificationStatus.Fail)]
        [InlineData("disabled", null, "Account 12345678", PaymentIdentificationStatus.Fail)]
        [InlineData("unknown target type", null, "BSB 062-000", PaymentIdentificationStatus.Pass)]
        [InlineData("two for one target type", null, "BSB 062000", PaymentIdentificationStatus.Fail)]
        [InlineData("broken regex", null, "Account 12345678", PaymentIdentificationStatus.Fail)]
        public void ProcessRequest_applies_the_enabled_rules_less_the_ignore_rules(string rules, string ignoreRules, string content, PaymentIdentificationStatus expected)
        {
            var result = CheckPaymentInformation(Rules[rules], ignoreRules == null ? null : Rules[ignoreRules], PaymentResourceType.EmailContent, content);

            Assert.Equal(expected, result.Status);
        }

        [Fact]
        public void ProcessRequest_names_template_content_and_fails_without_items()
        {
            // Template content is XML markup; the digits inside the Text element still count, and
            // the message names template content.
            var template = CheckPaymentInformation(AccountNumberRule, null, PaymentResourceType.TemplateContent, "<Form><Text Margin=\"1\">Account 12345678</Text></Form>");
            Assert.Equal("There is payment information in template content.", Assert.Single(template.Reasons).Message);

            // With no items at all, the status is Fail and no reasons are returned.
            var empty = CheckPaymentInformation(AccountNumberRule, null, PaymentResourceType.EmailContent);
            Assert.Equal(PaymentIdentificationStatus.Fail, empty.Status);
            Assert.Empty(empty.Reasons);
        }

        [Fact]
        public void ProcessRequest_without_its_configuration_gives_Error()
        {
            // Settings and the file id are both null. The expected outcome is an Error status with
            // a message starting with the fixed prefix, not a thrown exception.
            var items = new List<PaymentValidationItem> { new PaymentValidationItem { ValidationContent = "Account 12345678" } };

            var result = (PaymentValidationResultBusinessOperation)new PaymentValidationService()
                .ProcessRequest(new PaymentValidationRequestBusinessOperation(null, items, null, "Invoices", "Send"));

            Assert.Equal(PaymentIdentificationStatus.Error, result.Status);
            Assert.StartsWith("Payment validation failed: ", result.Message);
            Assert.Empty(result.Reasons);
        }
    }
}
