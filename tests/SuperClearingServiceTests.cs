/*
 * Tests for the super clearing client (MSuperService) and the host services that queue its calls,
 * run against the shared LoopbackWebServices fixture. Each test calls the client or queues host
 * operations, then checks what the fixture recorded through Stored, or presets that record to
 * choose what the fixture answers. Employee registration must come before any batch payment,
 * because a payment refers to the registration id the service handed out. A batch payment's
 * authorisation is created before it is verified, and the SMS code needed to verify it is read
 * back from the fixture's record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Valnevik.IdentityModel.Clients.LiveDirectory;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.AuditHistory;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.MSuper;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Security.Licensing;
using VALNEVIK.Huxley.CompanyFile;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.BusinessObjectServices;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Stubs.WebServices;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// The super clearing service: employee registrations, batch payments, self-managed funds and the service's
    /// status, against the loopback stand-in. Each test works for a company file of its own.
    /// </summary>
    public class SuperClearingServiceTests : IClassFixture<LoopbackWebServices>
    {
        /// <summary>
        /// Sent with every client call. The version tests show the answer depends on it: older
        /// versions get Unavailable or RegistrationOnly, and a two-part version fails outright.
        /// </summary>
        private static readonly Version AppVersion = new Version(2024, 3, 0, 1);

        /// <summary>
        /// One instance is shared by every test in the class, so its state outlives each test;
        /// records stay apart only because each test keys them by its own company file id.
        /// </summary>
        private readonly LoopbackWebServices _services;
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh id, and
        /// Stored and all CdfId-keyed calls see only that test's data.
        /// </summary>
        private readonly Guid _cfid = Guid.NewGuid();

        public SuperClearingServiceTests(LoopbackWebServices services)
        {
            _services = services;
        }

        /// <summary>
        /// Looked up again on every access. Read after calls to check what the service received,
        /// and written before calls (registration status, agreement) to set what it answers.
        /// </summary>
        private SuperClearingCompany Stored => _services.SuperClearing(_cfid);

        /// <summary>A new record with the given property values (get-only ones too).</summary>
        private string Token(string resource = LoopbackWebServices.SuperClearingResource) =>
            new AuthenticationContext(_services.SignInUrl).AcquireToken(new ClientCredential("jalvibex", "secret"), resource).AccessToken;

        /// <summary>
        /// A null token signs in afresh. A given string, such as "not-a-token", is passed through
        /// unchanged so the failure tests can send an invalid one.
        /// </summary>
        private MSuperService Service(string token = null) =>
            new MSuperService(_services.SuperClearingUrl, AppVersion) { AuthenticationToken = token ?? Token(), CdfId = _cfid };

        /// <summary>The host's part for a service job: the settings, the licence and the signed-in user's token in scope.</summary>
        private Tree<IBusinessOperation> Context()
        {
            // Host operations queued under this context take their service URL from these
            // settings, so they reach the fixture.
            var settings = New<IHuxleyConfigurationSettings>();
            settings.LiveSuperApiUrl = _services.SuperClearingUrl;
            // The licence carries this test's file id, so queued operations address the same
            // record that Stored reads.
            var licence = New<ICompanyFileLicence>();
            licence.DataFileGuid = _cfid;
            var context = new Tree<IBusinessOperation>(new ScopedDictionary(new ExecutionContext
            {
                Configuration = settings, Licence = licence, ApplicationVersion = AppVersion, CurrentUserName = "Administrator"
            }));
            // Queued operations pick their AuthenticationToken from this scope value; without it
            // the queued registration could not sign its call.
            context.SetScopedValue(AuthenticationTokenScopeValues.AccessToken, Token());
            return context;
        }

        /// <summary>
        /// The defaults describe a fully registrable employee. Passing a null USI makes GetOutcome
        /// answer MSuperRegistrationNotRequired, and a spelled-out state such as "Victoria" reaches
        /// the service as "VIC".
        /// </summary>
        private static IPaySuperEmployeeRegistrationProjection Employee(int cardId, string lastName, string state = "VIC", string usi = "HIS0100AU")
        {
            var employee = New<IPaySuperEmployeeRegistrationProjection>();
            employee.CardId = cardId;
            employee.FirstName = "Sam";
            employee.LastName = lastName;
            employee.Gender = Gender.Female;
            employee.DateOfBirth = new DateTime(1990, 5, 1);
            employee.FundType = SuperannuationFundType.APRA;
            employee.SuperProductId = usi;
            employee.Address = New<IAddress>();
            employee.Address.Street = "1 Main St";
            employee.Address.State = state;
            return employee;
        }

        /// <summary>Keeps a registration the way the host does: with the hash of the details sent.</summary>
        private static void Registered(IPaySuperEmployeeRegistrationProjection employee, int registrationId, bool keepHash = true)
        {
            // Attaching the registration is what makes the employee count as registered for
            // GetOutcome.
            var registration = new LiveCardRegistrationProjection { CardId = employee.CardId, RegistrationId = registrationId };
            employee.LiveCardRegistrationProjection = registration;
            // The hash is taken over the employee exactly as it is mapped for the service, so a
            // later change to a mapped field such as the street or last name changes it. Writing 0
            // instead gives the "no hash" case, which GetOutcome treats as needing registration
            // again.
            registration.CardInfoHash = keepHash ? MSuperUtility.SerializeAndHash(RegisterEmployeesMapper.CreateEmployeeFromProjection(employee)) : 0;
        }

        /// <summary>
        /// Registers card 1 and returns its registration id, which Payment needs for a batch to be
        /// accepted.
        /// </summary>
        private static int RegisteredEmployee(MSuperService service) =>
            service.RegisterNewEmployees(new List<IPaySuperEmployeeRegistrationProjection> { Employee(1, "Lee") }).RegisteredEmployeeList.Single().RegistrationId;

        /// <summary>A super payment for card 1 (registered as <paramref name="registrationId"/>), one line (ids 11, 12...) per amount.</summary>
        private static IMSuperPayment Payment(int registrationId, params decimal[] amounts)
        {
            var lines = amounts.Select((amount, i) => Make<IPaySuperannuationEventLine>(new
            {
                EmployeePaymentEventLineId = 11 + i,
                Amount = Make<IAmount>(new { Value = amount }),
                PayPeriodStart = new DateTime(2024, 7, 1),
                PayPeriodEnd = new DateTime(2024, 7, 31)
            })).ToList();
            // One employee projection for card 1 serves every line; the reference data maps each
            // line id to it.
            var employee = Make<IPaySuperEmployeeProjection>(new
            {
                CardId = 1, LiveCardRegistrationProjection = new LiveCardRegistrationProjection { CardId = 1, RegistrationId = registrationId }
            });
            // The event spans the quarter, but each line's pay period is July only; the
            // contribution's period_to is taken from the line (31 July, 23:59:59).
            var superEvent = New<IPaySuperannuationEvent>();
            superEvent.DatedFrom = new DateTime(2024, 7, 1);
            superEvent.DatedTo = new DateTime(2024, 9, 30);
            superEvent.Lines = lines;
            var referenceData = New<IPaySuperBatchReferenceData>();
            referenceData.PaySuperEmployees = lines.ToDictionary(a => a.EmployeePaymentEventLineId, a => employee);
            return new MSuperPayment { PaySuperannuationEvent = superEvent, ReferenceData = referenceData };
        }

        /// <summary>
        /// The batch id comes back as a string and must parse as an int to find the batch in the
        /// record; each authorisation id maps to its own code.
        /// </summary>
        private string SmsCode(string batchPaymentId, string authorisationId) =>
            Stored.BatchPayments[int.Parse(batchPaymentId)].SmsCodes[authorisationId];

        /// <summary>
        /// The ABN is given with spaces and reaches the service as "53004085616". "BAYSIDEMSG" is
        /// one of the service's listed addresses, while an unknown alias or a five-digit BSB is
        /// refused field by field.
        /// </summary>
        private static ISuperannuationFund Fund(int fundType = SuperannuationFundType.SMSF, bool isPaySuperFund = true, string esa = "BAYSIDEMSG", string bsb = "062000")
        {
            var fund = New<ISuperannuationFund>();
            fund.Id = 7;
            fund.SuperProductName = "Lee Family Super Fund";
            fund.FundType = fundType;
            fund.IsPaySuperFund = isPaySuperFund;
            fund.SuperProductAbn = "53 004 085 616";
            fund.ElectronicServiceAddress = esa;
            fund.BankNumber = bsb;
            fund.AccountNumber = "12345678";
            return fund;
        }

        /// <summary>
        /// Nothing listens on port 1, so calls to it fail at connection and never get a service
        /// answer.
        /// </summary>
        private const string ClosedPortUrl = "http://127.0.0.1:1/";

        /// <summary>
        /// Returns the thrown code. Assert.Throws fails the test unless exactly this exception type
        /// is thrown.
        /// </summary>
        private static ExceptionCodes Failure(Action call) => Assert.Throws<HuxleyMPoweredServicesException>(call).Code;

        // ---- Employees --------------------------------------------------------------------------

        [Fact]
        public void RegisterNewEmployees_then_UpdateEmployeeDetails_keeps_the_service_in_step_with_the_queued_employees()
        {
            // Card 1 gives its state spelled out, and card 3 has no USI, so only cards 1 and 2
            // should be queued.
            var employees = new List<IPaySuperEmployeeRegistrationProjection> { Employee(1, "Lee", "Victoria"), Employee(2, "Tran"), Employee(3, "Park", usi: null) };
            var queue = new RegisterEmployeesWithSuperService();

            // First pass: every queued child is a registration carrying the employee to register.
            var toRegister = queue.GetRegisterEmployeeBusinessOperation(Tree(), employees, _services.SuperClearingUrl, AppVersion, _cfid, "token")
                .Children.Select(a => ((RegisterEmployeeWithLiveSuperBusinessOperation)a.Item).Employee).ToList();
            var registered = Service().RegisterNewEmployees(toRegister).RegisteredEmployeeList.ToDictionary(a => a.CardId, a => a.RegistrationId);
            // Records the registrations with their hashes, so the second pass sees cards 1 and 2
            // as unchanged.
            toRegister.ForEach(a => Registered(a, registered[a.CardId]));
            // Changes only card 2's hashed details, so the second pass must queue exactly one
            // update.
            employees[1].LastName = "Tran-Nguyen";
            var update = Assert.IsType<UpdateEmployeeDetailsWithLiveSuperBusinessOperation>(Assert.Single(
                queue.GetRegisterEmployeeBusinessOperation(Tree(), employees, _services.SuperClearingUrl, AppVersion, _cfid, "token").Children).Item);
            Service().UpdateEmployeeDetails(new List<IPaySuperEmployeeRegistrationProjection> { update.Employee });

            // Card 3 was never sent, since it has no USI.
            Assert.Equal(new[] { 1, 2 }, registered.Keys);
            // "Victoria" arrived as "VIC".
            Assert.Equal("VIC", (string)Stored.Employees[registered[1]]["state"]);
            Assert.Equal("Tran-Nguyen", (string)Stored.Employees[registered[2]]["last_name"]);
        }

        [Theory]
        [InlineData(null, "none", false, EmployeeRegistrationSyncOutcome.MSuperRegistrationNotRequired)]
        [InlineData("HIS0100AU", "none", false, EmployeeRegistrationSyncOutcome.MSuperNotRegisteredYet)]
        [InlineData("HIS0100AU", "hashed", false, EmployeeRegistrationSyncOutcome.MSuperRegistrationNotRequired)]
        [InlineData("HIS0100AU", "hashed", true, EmployeeRegistrationSyncOutcome.MSuperRegistered)]
        [InlineData("HIS0100AU", "no hash", false, EmployeeRegistrationSyncOutcome.MSuperRegistered)]
        public void GetOutcome_decides_from_the_fund_the_registration_and_the_details_hash(
            string usi, string registration, bool changedSince, EmployeeRegistrationSyncOutcome expected)
        {
            var employee = Employee(1, "Lee", usi: usi);
            // "none" leaves the employee unregistered; "hashed" and "no hash" register it as id 5,
            // with or without the details hash.
            if (registration != "none")
            {
                Registered(employee, 5, registration == "hashed");
            }

            if (changedSince)
            {
                // A street change after hashing makes the stored hash stale.
                employee.Address.Street = "2 Side St";
            }

            Assert.Equal(expected, new RegisterEmployeesWithSuperService().GetOutcome(employee));
        }

        // ---- Batch payments ---------------------------------------------------------------------

        [Fact]
        public void CreateBatchPayment_authorised_with_the_SMS_code_reads_back_as_authorised()
        {
            var service = Service();

            // 100.004 + 50 = 150.004, which reaches the service as a single contribution of 15000
            // cents for the one employee.
            var payment = service.CreateBatchPayment(Payment(RegisteredEmployee(service), 100.004m, 50m));
            var authorisation = service.CreateAuthorisation(payment.BatchPaymentId);
            // A wrong code is tried first; the batch can still be verified afterwards with the
            // right one.
            var wrongCode = Failure(() => service.VerifyAuthorisation(payment.BatchPaymentId, authorisation.AuthorisationId, "wrong"));
            var verified = service.VerifyAuthorisation(payment.BatchPaymentId, authorisation.AuthorisationId, SmsCode(payment.BatchPaymentId, authorisation.AuthorisationId));
            // Status is asked for by int batch ids.
            var status = Assert.Single(service.GetBatchStatus(new[] { int.Parse(payment.BatchPaymentId) }).RefreshedBatchPaymentStatusList);

            // A new batch starts at status 1, "Calculated"; verification moves it to 3,
            // "Authorised".
            Assert.Equal((1, "Calculated"), (payment.StatusCode, payment.StatusMessage));
            var contribution = Assert.Single(Stored.BatchPayments[status.BatchPaymentId].Payment["contributions_attributes"]);
            Assert.Equal("15000", (string)contribution["amount_cents"]);
            Assert.Equal(new DateTime(2024, 7, 31, 23, 59, 59), (DateTime)contribution["period_to"]);
            Assert.Equal("Awaiting authorisation", authorisation.Status);
            Assert.Equal(ExceptionCodes.MPoweredServicesIncorrectSmsCode, wrongCode);
            Assert.Equal((3, "Authorised"), (verified.BatchPaymentStatusCode, verified.BatchPaymentStatus));
            Assert.Equal((3, "Authorised"), (status.StatusCode, status.StatusMessage));
        }

        [Fact]
        public void UpdateReversalCompleted_queued_then_sent_returns_the_batch_to_calculated()
        {
            var service = Service();
            var batchPaymentId = service.CreateBatchPayment(Payment(RegisteredEmployee(service), 80m)).BatchPaymentId;
            // The batch now awaits authorisation; the reversal below is expected to undo this.
            service.CreateAuthorisation(batchPaymentId);

            // The host queues exactly one reversal operation, and it carries everything needed to
            // build a client for it.
            var reversal = (UpdateReversalCompletedWithLiveSuperBusinessOperation)Assert.Single(new UpdateReversalCompletedWithSuperService()
                .GetUpdateReversalCompletedBusinessOperation(Tree(), batchPaymentId, _services.SuperClearingUrl, AppVersion, _cfid, Token()).Children).Item;
            new MSuperService(reversal.LiveSuperApiUrl, reversal.AppVersion) { AuthenticationToken = reversal.AuthenticationToken, CdfId = reversal.Cfid }
                .UpdateReversalCompleted(reversal.BatchPaymentId);

            // After the reversal the batch is back at status 1.
            Assert.Equal(1, service.GetBatchStatus(new[] { int.Parse(batchPaymentId) }).RefreshedBatchPaymentStatusList.Single().StatusCode);
            Assert.Equal(string.Empty, service.GetBatchValidationError(batchPaymentId));
        }

        [Fact]
        public void CreateBatchPayment_for_an_unregistered_employee_gives_a_validation_result_per_line()
        {
            // 99999 was never handed out as a registration id.
            var refused = Assert.Throws<HuxleyValidationException>(() => Service().CreateBatchPayment(Payment(99999, 10m, 20m)));

            // One result for each line, with the line id as its first parameter.
            Assert.Equal(new object[] { 11, 12 }, refused.ValidationResults.Select(a => a.Parameters[0]));
            Assert.All(refused.ValidationResults, a => Assert.Equal(ValidationCodes.Unknown, a.Code));
        }

        [Theory]
        [InlineData("no positive total", ExceptionCodes.MPoweredServicesInvalidBatch)]
        [InlineData("unknown batch", ExceptionCodes.MPoweredServicesValidationError)]
        [InlineData("unknown authorisation", ExceptionCodes.MPoweredServicesInvalidAuthorisation)]
        [InlineData("authorised twice", ExceptionCodes.MPoweredServicesDuplicateAuthorisation)]
        public void Batch_payment_refusals_come_back_as_the_service_codes(string refusal, ExceptionCodes expected)
        {
            var service = Service();
            var registrationId = RegisteredEmployee(service);
            // Each case reaches its refusal through a different call sequence; the refusal comes
            // back as a service exception code.
            Action call = refusal switch
            {
                "no positive total" => () => service.CreateBatchPayment(Payment(registrationId, 10m, -10m)),
                "unknown batch" => () => service.CreateAuthorisation("99999"),
                "unknown authorisation" => () => service.VerifyAuthorisation(service.CreateBatchPayment(Payment(registrationId, 10m)).BatchPaymentId, "1", "123456"),
                _ => () =>
                {
                    var batchPaymentId = service.CreateBatchPayment(Payment(registrationId, 10m)).BatchPaymentId;
                    var authorisationId = service.CreateAuthorisation(batchPaymentId).AuthorisationId;
                    service.VerifyAuthorisation(batchPaymentId, authorisationId, SmsCode(batchPaymentId, authorisationId));
                    // Asking again after a verified authorisation is refused as a duplicate.
                    service.CreateAuthorisation(batchPaymentId);
                }
            };

            Assert.Equal(expected, Failure(call));
        }

        // ---- Super funds ------------------------------------------------------------------------

        [Fact]
        public void InsertItem_of_a_self_managed_fund_queues_its_registration_and_RegisterSuperFund_returns_its_id()
        {
            // InsertItem saves the fund and returns a tree whose children are the operations it
            // queued.
            var saved = new SuperannuationFundService().InsertItem(Context(), Fund());

            var registration = saved.Children.Select(a => a.Item).OfType<RegisterSuperFundBusinessOperation>().Single();
            // Runs the queued registration as the host would, with its own URL, version, token and
            // file id.
            var id = new MSuperService(registration.LiveSuperApiUrl, registration.AppVersion) { AuthenticationToken = registration.AuthenticationToken, CdfId = registration.Cfid }
                .RegisterSuperFund(registration.SuperFund).SuperFundIdentifier;

            // The ABN arrives with its spaces removed.
            Assert.Equal("53004085616", (string)Stored.SelfManagedFunds[id]["abn"]);
            Assert.Equal("BAYSIDEMSG", (string)Stored.SelfManagedFunds[id]["esa"]);
        }

        [Theory]
        [InlineData(SuperannuationFundType.SMSF, false, false)]
        [InlineData(SuperannuationFundType.APRA, true, false)]
        public void InsertItem_registers_a_fund_paid_through_the_service_and_audits_a_self_managed_one(int fundType, bool isPaySuperFund, bool registers)
        {
            // Cases: a self-managed fund not paid through the service queues no registration but
            // audits its four fields; a pooled fund paid through the service is registered and
            // audited not at all.
            var items = new SuperannuationFundService().InsertItem(Context(), Fund(fundType, isPaySuperFund)).Children.Select(a => a.Item).ToList();

            var audits = items.OfType<SaveAggregateBusinessOperation<IAuditHistory>>().Select(a => a.Instance).ToList();
            Assert.Equal(registers, items.OfType<RegisterSuperFundBusinessOperation>().Any());
            // Each audited field is named after the "SuperannuationFund_" prefix; sorting makes
            // the check independent of queue order.
            Assert.Equal(
                fundType == SuperannuationFundType.SMSF ? new[] { "AccountNumber", "BankNumber", "ElectronicServiceAddress", "SuperProductAbn" } : new string[0],
                audits.Select(a => a.ResourceType.Substring("SuperannuationFund_".Length)).OrderBy(a => a));
            // ResourceId is the fund's Id, 7, and the user name comes from the context.
            Assert.All(audits, a => Assert.Equal(("Create", 7, "Administrator"), (a.Operation, a.ResourceId, a.FileLevelUserName)));
        }

        [Fact]
        public void RegisterSuperFund_with_fields_the_service_refuses_gives_a_validation_result_per_field()
        {
            // The BSB is one digit short and the ESA is unknown, so both fields are refused.
            var refused = Assert.Throws<HuxleyValidationException>(() => Service().RegisterSuperFund(Fund(esa: "NOSUCHESA", bsb: "06200")));

            Assert.Equal(new[] { "bsb", "esa" }, refused.ValidationResults.Select(a => (string)a.Parameters[0]).OrderBy(a => a));
            Assert.All(refused.ValidationResults, a => Assert.Equal(ValidationCodes.SuperannuationEventLineValidationFailure, a.Code));
        }

        // ---- Service status and lists -----------------------------------------------------------

        [Fact]
        public void Status_checks_queued_for_both_services_read_the_registration_availability_products_and_addresses()
        {
            // Status "2" and an approved agreement are read back below as Registered and true.
            Stored.RegistrationStatus = "2";
            Stored.AgreementApproved = true;
            var context = Context();
            // The third value, 99, is not one of the named services; the count check below shows
            // it queues nothing.
            foreach (var serviceName in new[] { ServiceRegistrationForService.SuperChange, ServiceRegistrationForService.Stp, (ServiceRegistrationForService)99 })
            {
                new LiveServicesRegistrationService().GetSuperServiceStatusBusinessOperation(context, serviceName);
            }

            // Items in the order they were queued: the availability check first, then the
            // registration check.
            var items = context.Children.Select(a => a.Item).ToList();
            var availability = Assert.IsType<GetSuperServiceAvailabilityStatusBusinessOperation>(items[0]);
            var registration = Assert.IsType<GetLiveSuperServiceRegistrationStatusBusinessOperation>(items[1]);
            // This client is built with no token, only the file id, for the registration,
            // agreement and list calls.
            var service = new MSuperService(registration.LiveSuperApiUrl, registration.AppVersion) { CdfId = registration.DataFileId };

            Assert.Equal(2, items.Count);
            Assert.Equal(LiveSuperServiceRegisterStatus.Registered, service.GetRegistrationStatus().LiveSuperServiceRegisterStatus);
            Assert.True(service.GetIsAgreementApproved());
            Assert.Equal(LiveSuperServiceAvailabilityStatus.FullyAvailable,
                new MSuperService(availability.LiveSuperApiUrl, availability.AppVersion).GetSuperServiceAvailabilityStatus().LiveSuperServiceAvailabilityStatus);
            Assert.Contains(service.GetSuperannuationProductList().SuperannuationProductList, a =>
                (a.SuperFundIdentifier, a.SuperannuationProductId, a.SuperannuationProductName, a.SuperannuationProductAbn) ==
                ("F1002", "RRT0001AU", "Red Range Retirement Trust", "71 420 000 005"));
            // Aliases come back in this order.
            Assert.Equal(new[] { "BAYSIDEMSG", "OUTBACKGW", "TASMANX" }, service.GetElectronicServiceAddresses().ElectronicServiceAddressList.Select(a => a.Alias));
        }

        [Theory]
        [InlineData(null, LiveSuperServiceRegisterStatus.NotRegistered)]
        [InlineData("1", LiveSuperServiceRegisterStatus.InProgress)]
        public void GetRegistrationStatus_maps_the_service_status_code(string statusCode, LiveSuperServiceRegisterStatus expected)
        {
            // A null code maps to NotRegistered and "1" to InProgress.
            Stored.RegistrationStatus = statusCode;

            Assert.Equal(expected, Service().GetRegistrationStatus().LiveSuperServiceRegisterStatus);
        }

        [Theory]
        [InlineData("2018.4.0.1", LiveSuperServiceAvailabilityStatus.Unavailable)]
        [InlineData("2019.2.0.0", LiveSuperServiceAvailabilityStatus.RegistrationOnly)]
        public void GetSuperServiceAvailabilityStatus_maps_the_service_code_for_the_program_version(string version, LiveSuperServiceAvailabilityStatus expected)
        {
            // No file id or token is set; availability is judged from the program version alone.
            var service = new MSuperService(_services.SuperClearingUrl, Version.Parse(version));

            Assert.Equal(expected, service.GetSuperServiceAvailabilityStatus().LiveSuperServiceAvailabilityStatus);
        }

        // ---- Failures ---------------------------------------------------------------------------

        [Fact]
        public void A_call_without_a_valid_token_fails_as_authentication()
        {
            // The service refuses the token, and the client maps that to the authentication code.
            Assert.Equal(ExceptionCodes.MPoweredServicesAuthFailed, Failure(() => Service("not-a-token").GetBatchStatus(new[] { 1 })));
        }

        [Fact]
        public void Failures_without_a_service_code_are_general_or_unexpected()
        {
            // An address the fixture does not serve answers without a service code, which maps to
            // the general code.
            Assert.Equal(ExceptionCodes.MPoweredServicesGeneralException,
                Failure(() => new MSuperService(_services.BaseUrl + "nowhere", AppVersion).GetSuperannuationProductList()));
            // No answer at all maps to the unexpected code.
            Assert.Equal(ExceptionCodes.MPoweredServicesUnexpectedException,
                Failure(() => new MSuperService(ClosedPortUrl, AppVersion).GetElectronicServiceAddresses()));
            // A two-part version, without build and revision, also fails as unexpected.
            Assert.Equal(ExceptionCodes.MPoweredServicesUnexpectedException,
                Failure(() => new MSuperService(_services.SuperClearingUrl, new Version(2024, 3)).GetRegistrationStatus()));
        }

        [Fact]
        public void Calls_without_their_input_are_refused_before_any_request()
        {
            // The token is invalid, yet each call throws ArgumentNullException, so empty input is
            // rejected before any request is made.
            var service = Service("not-a-token");

            // An empty list counts as missing input, as does an empty SMS code.
            Assert.Throws<ArgumentNullException>(() => service.RegisterNewEmployees(new List<IPaySuperEmployeeRegistrationProjection>()));
            Assert.Throws<ArgumentNullException>(() => service.GetBatchStatus(new List<int>()));
            Assert.Throws<ArgumentNullException>(() => service.VerifyAuthorisation("1", "2", ""));
        }
    }
}
