using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Valnevik.IdentityModel.Clients.LiveDirectory;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.SingleTouchPayroll;
using VALNEVIK.Huxley.Utilities.Http;
using VALNEVIK.Huxley.Utilities.RestClient;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.DataModel;
using VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.JalviBex.BusinessOperations.StpPayload;
using VALNEVIK.Stubs.WebServices;
using Xunit;
using static VALNEVIK.JalviBex.BusinessLayer.Tests.CompanyFileContext;
using PayrollCategoryType = VALNEVIK.Huxley.API.Entities.PayrollAU.PayrollCategoryType;

namespace VALNEVIK.JalviBex.BusinessLayer.Tests
{
    /// <summary>
    /// Single Touch Payroll: the pay event built from a recorded pay and sent, its status, details and declaration,
    /// data validation and the readiness check, against the loopback gateway. Each test works for a company file of its own.
    /// </summary>
    public class SingleTouchPayrollTests : IClassFixture<LoopbackWebServices>
    {
        // Payroll categories, the employee's card and the tax table.
        private const int Wages = 1, SuperGuarantee = 2, Payg = 3, Sam = 11, TaxTable = 1;

        private static readonly DateTime PaymentDate = new DateTime(2026, 10, 9);

        private readonly LoopbackWebServices _services;
        private readonly Guid _cfid = Guid.NewGuid();

        public SingleTouchPayrollTests(LoopbackWebServices services)
        {
            _services = services;
        }

        private string Token(string resource = LoopbackWebServices.StpResource) =>
            new AuthenticationContext(_services.SignInUrl).AcquireToken(new ClientCredential("jalvibex", "secret"), resource).AccessToken;

        private static HttpRequestSetting Setting(string url) => new HttpRequestSetting { Url = url, TimeoutSeconds = 10 };

        /// <summary>Hourly wages; super guarantee on qualifying earnings (the wages); PAYG withholding on the wages.</summary>
        private static IDictionary<int, IPayrollCategoryProjection> Categories() => new[]
        {
            Make<IPayrollCategoryProjection>(c => { c.Id = Wages; c.Description = "Base Hourly"; c.Type = PayrollCategoryType.Wage; c.WageType = WagePayrollCategoryType.Hourly; }),
            Make<IPayrollCategoryProjection>(c =>
            {
                c.Id = SuperGuarantee;
                c.Description = "Super Guarantee";
                c.Type = PayrollCategoryType.SuperannuationExpense;
                c.ContributionBasis = (int)SuperannuationContributionBasis.ByQualifyingEarnings;
                c.AssociatedCalculationPayrollCategoryIds.Add(Wages);
            }),
            Make<IPayrollCategoryProjection>(c => { c.Id = Payg; c.Description = "PAYG Withholding"; c.Type = PayrollCategoryType.Tax; c.AssociatedCalculationPayrollCategoryIds.Add(Wages); }),
        }.ToDictionary(c => c.Id);

        private static IEmployeePayrollDetailProjection Details(DateTime birth, string tfn, string taxTable = "Tax-free threshold claimed") => Make<IEmployeePayrollDetailProjection>(d =>
        {
            d.Id = 51;
            d.EmployeeId = Sam;
            d.Employee = Make<IEmployeeProjection>(e => { e.Id = Sam; e.IsIndividual = true; e.Name = "Lee"; e.Name2 = "Sam"; });
            d.PayFrequency = FrequencyOfPay.Weekly;
            d.EmploymentBasis = EmploymentType.Casual;
            d.DateOfBirth = birth;
            d.TaxFileNumber = tfn;
            d.TaxTableId = taxTable == null ? (int?)null : TaxTable;
        });

        private static IDictionary<int, ITaxTableProjection> TaxTables(string description = "Tax-free threshold claimed") =>
            new Dictionary<int, ITaxTableProjection> { [TaxTable] = Make<ITaxTableProjection>(t => { t.Id = TaxTable; t.Description = description; }) };

        private static IMutableAmount Money(decimal value) => Make<IMutableAmount>(a => a.Value = value);

        /// <summary>
        /// Sam's recorded weekly pay of 20 hours ($500, PAYG $40, super $60) and the company's payroll data, to be sent
        /// by a signed-in user. The wages register holds <paramref name="priorWages"/> paid earlier in the year.
        /// </summary>
        private SendPayEventBusinessOperation Operation(string tfn = "123456782", DateTime? birth = null, decimal priorWages = 1500m)
        {
            var details = Details(birth ?? new DateTime(1990, 5, 1), tfn);
            var pay = Make<IEmployeePaymentEvent>(e =>
            {
                e.CardId = Sam;
                e.UID = Guid.NewGuid();
                e.DateOccurred = PaymentDate;
                e.PayPeriodStart = PaymentDate.AddDays(-6);
                e.PayPeriodEnd = PaymentDate;
                e.Lines.Add(Make<IEmployeePaymentEventHourlyWagesLine>(l => { l.HourlyWagesPayrollCategoryId = Wages; l.Hours = 20m; l.Amount = Money(500m); }));
                e.Lines.Add(Make<IEmployeePaymentEventTaxLine>(l => { l.TaxPayrollCategoryId = Payg; l.Amount = Money(40m); }));
                e.Lines.Add(Make<IEmployeePaymentEventSuperannuationExpenseLine>(l => { l.SuperannuationExpensePayrollCategoryId = SuperGuarantee; l.Amount = Money(60m); }));
            });
            return new SendPayEventBusinessOperation
            {
                PayEvents = new List<IEmployeePayEvent> { Make<IEmployeePayEvent>(p => { p.PayrunId = Guid.NewGuid(); p.EmployeePaymentEvent = pay; }) },
                EmployeePayrollDetails = new Dictionary<int, IEmployeePayrollDetailProjection> { [details.Id] = details },
                PayrollCategories = Categories(),
                EmployeePayrollCategoryRegisters = new[] { (Wages, priorWages, 500m), (Payg, 0m, 40m), (SuperGuarantee, 0m, 60m) }
                    .Select(r => Make<IEmployeePayrollCategoryRegistersProjection>(g =>
                    {
                        g.EmployeePayrollDetailsId = details.Id;
                        g.PayrollCategoryId = r.Item1;
                        g.Registers.Add(Make<IEmployeePayrollCategoryRegisterProjection>(a => a.Amount = r.Item2));
                        g.Registers.Add(Make<IEmployeePayrollCategoryRegisterProjection>(a => a.Amount = r.Item3));
                    })).ToList(),
                TaxTables = TaxTables(),
                CompanyFileId = _cfid,
                CompanyDetails = Make<IPaymentSummaryCompanyDetailsProjection>(c => { c.CompanyName = "Clearwater Pty Ltd"; c.Country = "Australia"; }),
                CompanyContactDetails = Make<IPaymentSummaryCompanyContactDetailsProjection>(c => { c.AbnWpn = "53004085616"; c.AbnBranch = "001"; }),
                Username = "Administrator",
                UserId = Guid.NewGuid(),
                Version = "2026.3",
                Region = "AU",
                IsStpPhase2 = true,
                PayEventUrl = _services.StpPayEventUrl,
                AuthToken = Token(),
                TimeoutSeconds = 10,
            };
        }

        // Job 1: the pay event of a recorded pay (employer, employee, pay items) with its qualifying earnings (QE) item: capped at the
        // ATO's annual maximum ($270,830 in 2026-27) when asked; this pay's QE suppressed for a weekly worker under 18 paid for 30 hours
        // or fewer; and, for one turning 18 this payroll year, the year's QE counting only past pays over 30 hours or from the 18th birthday.
        [Theory]
        [InlineData(1990, false, 1500, 500, 2000)]
        [InlineData(1990, true, 270500, 330, 270830)]
        [InlineData(2010, false, 1500, 0, 875)]
        [InlineData(2008, false, 1500, 500, 1375)]
        public void PayRunPayloadBuilder_builds_the_pay_event_with_its_qualifying_earnings(int birthYear, bool cap, decimal priorWages, decimal qe, decimal qeYtd)
        {
            var operation = Operation(birth: new DateTime(birthYear, 9, 1), priorWages: priorWages);
            var history = new[] { (100, 8, 1, 35m, 875m), (101, 8, 15, 20m, 500m), (102, 9, 15, 20m, 500m) }.Select(h => Make<IHistoricalQualifyingEarningsProjection>(a =>
            {
                a.EmployeeId = Sam;
                a.EmployeePaymentEventId = h.Item1;
                a.PaymentDate = new DateTime(2026, h.Item2, h.Item3);
                a.Hours = h.Item4;
                a.Amount = h.Item5;
            }));
            var decisions = new QualifyingEarningsSuppressionDecisionBuilder(new Under18QualifyingEarningsSuppressionRule());
            var suppression = decisions.BuildSuppressQualifyingEarningsByEmployeeId(operation.PayEvents, operation.EmployeePayrollDetails, operation.PayrollCategories, PaymentDate, history);
            var builder = new PayRunPayloadBuilder(new StpPayloadMapper());

            var payload = builder.BuildPayRunPayload(operation);
            builder.AddQualifyingEarnings(payload, operation.PayrollCategories, cap, suppression);

            var criteria = decisions.BuildHistoricalQualifyingEarningsCriteria(operation.PayEvents, operation.EmployeePayrollDetails, operation.PayrollCategories, PaymentDate);
            Assert.Equal((birthYear >= 2008, new DateTime(2026, 7, 1), new DateTime(2027, 6, 30)), (criteria.ShouldQuery, criteria.FromDate, criteria.ToDate));
            Assert.Equal((operation.PayEvents[0].PayrunId, PaymentDate, "Clearwater Pty Ltd", "53004085616", "001", StpPhase.Phase2),
                (payload.PayrunId, payload.PayOnDate, payload.EmployerDetails.BusinessName, payload.EmployerDetails.Abn, payload.EmployerDetails.BranchCode, payload.Metadata.StpPhase));
            var pay = payload.PayEvents.Single();
            Assert.Equal(("0011", "Sam", "Lee", "123456782", "L", "Resident"),
                (pay.EmployeeDetails.EmployeeId, pay.EmployeeDetails.FirstName, pay.EmployeeDetails.LastName, pay.EmployeeDetails.TfnDeclaration.Tfn, pay.EmployeeDetails.TfnDeclaration.PaymentBasis, pay.EmployeeDetails.TfnDeclaration.ResidencyStatus));
            Assert.Equal(("Base Hourly", 500m, priorWages + 500m, false), pay.Earnings.Select(i => (i.Name, i.Amount, i.YtdAmount, i.IsTaxExempt)).Single());
            Assert.Equal(("PAYG Withholding", 40m), pay.Taxes.Select(i => (i.Name, i.Amount)).Single());
            Assert.Equal(new[] { ("Super Guarantee", 60m, 60m), ("Qualifying Earnings", qe, qeYtd) }, pay.SuperExpenses.Select(i => (i.Name, i.Amount, i.YtdAmount)));
        }

        // The current pay merged into the built pay event: its two lines of one wage category make the item's amount together, and its
        // YTD rises by both.
        [Fact]
        public void AddCurrentDataToPayload_sums_the_current_lines_of_one_category()
        {
            var operation = Operation();
            var builder = new PayRunPayloadBuilder(new StpPayloadMapper());
            var payload = builder.BuildPayRunPayload(operation);
            var current = Make<IEmployeePaymentTemplate>(t =>
            {
                t.EmployeeId = Sam;
                foreach (var amount in new[] { 100m, 50m })
                    t.Lines.Add(Make<IEmployeePaymentTemplateHourlyWagesLine>(l => { l.HourlyWagesPayrollCategoryId = Wages; l.Amount = Money(amount); }));
            });

            builder.AddCurrentDataToPayload(payload, new[] { current }, operation.PayrollCategories);

            Assert.Equal(("Base Hourly", 150m, 2000m + 150m), payload.PayEvents.Single().Earnings.Select(i => (i.Name, i.Amount, i.YtdAmount)).Single());
        }

        // Job 2: the pay event sent (as JSON:API, its QE item with it); the gateway keeps it awaiting its declaration, and its details
        // carry its dates and no errors.
        [Fact]
        public void SendPayEvent_posts_the_pay_run_whose_status_and_details_can_then_be_read()
        {
            var operation = Operation();
            var payRunId = operation.PayEvents[0].PayrunId;
            var service = new SingleTouchPayrollService();

            service.SendPayEvent(operation);

            var sent = _services.StpPayRuns[(_cfid, payRunId)].Payload;
            Assert.Equal(("Qualifying Earnings", 500m), ((string)sent.SelectToken("payEvents[0].superExpenses[1].name"), (decimal)sent.SelectToken("payEvents[0].superExpenses[1].amount")));
            Assert.Equal(StpPayRunStatus.Declaration, service.GetStpPayRunStatus(_services.StpPayEventStatusUrl, operation.AuthToken, 10, _cfid, payRunId));
            var details = service.GetStpPayRunDetails(_services.StpPayEventStatusUrl, operation.AuthToken, 10, _cfid, payRunId).Data;
            Assert.Equal((payRunId, EmployeePaymentStatusEnum.NO_DECLARATION, PaymentDate), (details.Id, details.Attributes.Status, details.Attributes.PayOnDate));
            Assert.Empty(details.Attributes.EmployeeErrors);
        }

        // A pay event the gateway refuses (a token for another service, no company file), an address it does not serve and no gateway at
        // all become the service's own exception, its code naming the cause.
        [Theory]
        [InlineData("refused token", ExceptionCodes.STPServiceAuthorisationErrorException)]
        [InlineData("no company file", ExceptionCodes.STPServicePropertyException)]
        [InlineData("unknown address", ExceptionCodes.STPServiceRequestErrorException)]
        [InlineData("no gateway", ExceptionCodes.STPServiceUnknownException)]
        public void SendPayEvent_turns_a_failure_into_the_service_exception(string fault, ExceptionCodes code)
        {
            var operation = Operation();
            operation.AuthToken = fault == "refused token" ? Token(LoopbackWebServices.SuperClearingResource) : operation.AuthToken;
            operation.CompanyFileId = fault == "no company file" ? Guid.Empty : operation.CompanyFileId;
            operation.PayEventUrl = fault == "unknown address" ? _services.BaseUrl + "stp/none" : fault == "no gateway" ? "http://127.0.0.1:1/stp/payevents" : operation.PayEventUrl;

            Assert.Equal(code, Assert.Throws<HuxleySingleTouchPayrollServiceException>(() => new SingleTouchPayrollService().SendPayEvent(operation)).Code);
        }

        // Job 3: the declaration of a sent pay run lodges it: successful, or failed when its employee's details are faulty (which its
        // details then name). Without a sender's name, or for a pay run never sent, the code's own validation result comes back.
        [Theory]
        [InlineData("Sam Boss", "123456782", true, StpPayRunStatus.Successful)]
        [InlineData("Sam Boss", "", true, StpPayRunStatus.Failed)]
        [InlineData(" ", "123456782", true, StpPayRunStatus.Declaration)]
        [InlineData("Sam Boss", "123456782", false, StpPayRunStatus.Declaration)]
        public void SubmitDeclaration_declares_the_sent_pay_run(string sender, string tfn, bool sentRun, StpPayRunStatus status)
        {
            var operation = Operation(tfn);
            var payRunId = operation.PayEvents[0].PayrunId;
            var service = new SingleTouchPayrollService();
            service.SendPayEvent(operation);

            var results = service.SubmitDeclaration(_services.StpDeclarationUrl, operation.AuthToken, 10, _cfid, sentRun ? payRunId : Guid.NewGuid(), sender, "Owner");

            Assert.Equal(status == StpPayRunStatus.Declaration ? new[] { ValidationCodes.Weighted_Earnings_Forbidden_Cant_Calculate } : new ValidationCodes[0], results.Select(r => r.Code));
            Assert.Equal(status, service.GetStpPayRunStatus(_services.StpPayEventStatusUrl, operation.AuthToken, 10, _cfid, payRunId));
            var details = service.GetStpPayRunDetails(_services.StpPayEventStatusUrl, operation.AuthToken, 10, _cfid, payRunId);
            Assert.Equal(tfn == "" ? new[] { "EMPLOYEE_TFN_MISSING" } : new string[0], service.ConstructErrorsArrayFromStpPayRunErrorDetailsResponse(details).Select(e => e.ErrorCode));
        }

        // The latest pay run is reported with errors after its declaration failed (Sam has no tax file number); once a sound pay run is
        // sent and declared after it, the latest has none.
        [Fact]
        public void GetIsLatestPayRunHasErrors_reports_the_latest_pay_run_after_a_faulty_declaration()
        {
            var service = new SingleTouchPayrollService();
            foreach (var (tfn, errors) in new[] { ("", true), ("123456782", false) })
            {
                var operation = Operation(tfn);
                service.SendPayEvent(operation);
                service.SubmitDeclaration(_services.StpDeclarationUrl, operation.AuthToken, 10, _cfid, operation.PayEvents[0].PayrunId, "Sam Boss", "Owner");

                Assert.Equal(Tuple.Create(errors, errors ? operation.PayEvents[0].PayrunId : (Guid?)null), service.GetIsLatestPayRunHasErrors(_services.StpPayEventStatusUrl, operation.AuthToken, 10, _cfid));
            }
        }

        // The previous BMS id is ready unless, in STP phase 2, the business has one that was not sent yet.
        [Theory]
        [InlineData(true, "BMS-1", false, false)]
        [InlineData(true, "BMS-1", true, true)]
        [InlineData(false, "BMS-1", false, true)]
        [InlineData(true, null, false, true)]
        public void GetIsStpPreviousBmsIdReady_goes_by_the_phase_and_the_sent_flag(bool phase2, string previousBmsId, bool sent, bool ready)
        {
            var operation = Operation();
            operation.IsStpPhase2 = phase2;
            var service = new SingleTouchPayrollService();
            service.SendPayEvent(operation);
            _services.StpPreviousBmsIds[_cfid] = (previousBmsId, sent);

            Assert.Equal(ready, service.GetIsStpPreviousBmsIdReady(_services.StpPayEventStatusUrl, operation.AuthToken, 10, _cfid));
        }

        // The business as the gateway holds it: from the pay event sent, and the previous BMS id set for it.
        [Fact]
        public void GetBusinessDetails_reads_the_business_back()
        {
            var operation = Operation();
            var service = new SingleTouchPayrollService();
            service.SendPayEvent(operation);
            _services.StpPreviousBmsIds[_cfid] = ("BMS-1", true);

            var business = service.GetBusinessDetails(string.Format(_services.StpBusinessDetailsUrl, _cfid), operation.AuthToken, 10, _cfid);

            Assert.Equal(((Guid?)_cfid, "53004085616", (int?)2, "BMS-1", (bool?)true), (business.GlobalId, business.Abn, business.StpPhase, business.PreviousBmsId, business.IsPreviousBmsIdSent));
        }

        // The declarer check passes for a file the gateway holds a pay run of; for a file it doesn't, its refusal (403) reaches the caller.
        [Fact]
        public void ValidateUserIsAuthorizedDeclarer_refuses_a_file_the_gateway_does_not_hold()
        {
            var operation = Operation();
            var service = new SingleTouchPayrollService();
            service.SendPayEvent(operation);

            Assert.True(service.ValidateUserIsAuthorizedDeclarer(_services.StpUserAuthorizationUrl, operation.AuthToken, 10, _cfid));
            Assert.Equal(403, Assert.Throws<RestClientException>(() => service.ValidateUserIsAuthorizedDeclarer(_services.StpUserAuthorizationUrl, operation.AuthToken, 10, Guid.NewGuid())).StatusCode);
        }

        // Job 4: data validation of a pay run and the readiness check of the company: an employee without a tax file number comes back
        // as an employee error; the readiness check also names an employer without an ABN and an earnings category with no ATO category.
        [Fact]
        public void Data_validation_and_readiness_check_report_an_employee_without_a_tax_file_number()
        {
            var operation = Operation("");
            var payload = new PayRunPayloadBuilder(new StpPayloadMapper()).BuildPayRunPayload(operation);

            var validation = new SingleTouchPayrollService().ExecuteDataValidation(Setting(_services.StpDataValidationUrl), payload, operation.AuthToken, _cfid).Data.Attributes;

            Assert.Empty(validation.BusinessErrors.Errors);
            Assert.Equal(("0011", "Sam Lee", "EMPLOYEE_TFN_MISSING"), validation.EmployeeErrors.Select(e => (e.Id, e.Name, e.Errors.Single().ErrorCode)).Single());

            var check = new StpReadinessCheckBusinessOperation
            {
                CompanyFileId = _cfid,
                CompanyDetails = operation.CompanyDetails,
                EmployeePayrollDetails = operation.EmployeePayrollDetails,
                TaxTables = operation.TaxTables,
                PayrollCategories = operation.PayrollCategories,
                IsTransitioningToPhase2 = true,
            };
            var results = new SingleTouchPayrollReadinessCheckService().ExecuteReadinessCheck(Setting(_services.StpReadinessCheckUrl), new StpReadinessCheckPayloadBuilder().Build(check)).ToList();

            Assert.All(results, r => Assert.Equal((ValidationCodes.STP_READINESS_CHECK_EMPLOYER_ERROR, Severity.Error), (r.Code, r.Severity)));
            Assert.Equal(new[] { "EmployerValidationError", "EmployeeValidationError", "StpCategoryValidationError" }, results.Select(r => r.PropertyName));
            var employer = (StpReadinessCheckEmployerErrorParams)results[0].Parameters.Single();
            var employee = (StpReadinessCheckEmployeeErrorParams)results[1].Parameters.Single();
            var category = (StpReadinessCheckPayrollCategoryErrorParams)results[2].Parameters.Single();
            Assert.Equal(("The employer has no ABN or WPN.", "Company Information"), (employer.Message, employer.Area));
            Assert.Equal(("0011", "Sam Lee", Sam, "The employee has no tax file number.", "Employee Cards"), (employee.Id, employee.Name, employee.EntityId, employee.Message, employee.Area));
            Assert.Equal(("1", "Base Hourly", PayrollCategoryGroupType.Earning), (category.EntityId, category.Name, category.GroupType));
        }

        // A readiness check the gateway does not answer with faults (an address it does not serve, no gateway) fails with the check's
        // own exception.
        [Theory]
        [InlineData("stp/none", ExceptionCodes.STP_READINESS_CHECK_INVOCATION_EXCEPTION)]
        [InlineData(null, ExceptionCodes.STP_READINESS_CHECK_InvalidOperationException)]
        public void ExecuteReadinessCheck_turns_a_failure_into_the_check_exception(string path, ExceptionCodes code)
        {
            var payload = new StpReadinessCheckPayload(new EmployerDetails(), new List<EmployeeDetails>(), new PayrollCategories(), null);

            Assert.Equal(code, Assert.Throws<HuxleySingleTouchPayrollReadinessCheckServiceException>(() =>
                new SingleTouchPayrollReadinessCheckService().ExecuteReadinessCheck(Setting(path == null ? "http://127.0.0.1:1/" : _services.BaseUrl + path), payload)).Code);
        }

        // The under-18 rule: weekly, under 18 on the payment date, an hourly line and 30 hours or fewer (by size: a reversal's are
        // negative) suppress this pay's QE; failing any one, or no date of birth, does not.
        [Theory]
        [InlineData("2010-09-01", FrequencyOfPay.Weekly, true, 30, true)]
        [InlineData("2010-09-01", FrequencyOfPay.Weekly, true, -30, true)]
        [InlineData("2010-09-01", FrequencyOfPay.Weekly, true, 30.5, false)]
        [InlineData("2010-09-01", FrequencyOfPay.Fortnightly, true, 20, false)]
        [InlineData("2010-09-01", FrequencyOfPay.Weekly, false, 20, false)]
        [InlineData("2008-10-09", FrequencyOfPay.Weekly, true, 20, false)]
        [InlineData(null, FrequencyOfPay.Weekly, true, 20, false)]
        public void Under18QualifyingEarningsSuppressionRule_suppresses_a_young_weekly_worker_with_few_hours(string birth, FrequencyOfPay frequency, bool hourlyLine, double hours, bool suppress)
        {
            Assert.Equal(suppress, new Under18QualifyingEarningsSuppressionRule().ShouldSuppress(birth == null ? (DateTime?)null : DateTime.Parse(birth), frequency, PaymentDate, hourlyLine, (decimal)hours));
        }

        // The payment basis code: by employment type, or for a contractor by employment status.
        [Theory]
        [InlineData(EmploymentType.Permanent, EmploymentStatus.PartTime, "O")]
        [InlineData(EmploymentType.Labour, EmploymentStatus.Other, "D")]
        [InlineData(EmploymentType.Contractor, EmploymentStatus.Commission, "C")]
        [InlineData(EmploymentType.Contractor, EmploymentStatus.PartTime, "P")]
        public void StpPaymentBasisCodeMapper_codes_by_type_or_for_a_contractor_by_status(EmploymentType type, EmploymentStatus status, string code)
        {
            Assert.Equal(code, new StpPaymentBasisCodeMapper().MapEmploymentStatusAndTypeToPaymentBasisCode(type, status));
        }

        // The income type code; foreign income and none have no code.
        [Theory]
        [InlineData(IncomeStreamOptions.SalaryOrWages, "SAW")]
        [InlineData(IncomeStreamOptions.Labour, "LAB")]
        [InlineData(IncomeStreamOptions.Foreign, null)]
        [InlineData(null, null)]
        public void StpPayrollDetailIncomeTypeMapper_codes_the_income_type(IncomeStreamOptions? incomeType, string code)
        {
            Assert.Equal(code, new StpPayrollDetailIncomeTypeMapper().MapStpPayrollDetailIncomeType(incomeType));
        }

        // Earnings and deductions are tax exempt unless the tax category calculates on them; super deductions always are, taxes never.
        [Theory]
        [InlineData(PayrollCategoryType.Earnings, 5, true)]
        [InlineData(PayrollCategoryType.Deduction, 5, true)]
        [InlineData(PayrollCategoryType.Deduction, 7, false)]
        [InlineData(PayrollCategoryType.SuperannuationDeduction, 7, true)]
        [InlineData(PayrollCategoryType.Tax, 5, false)]
        public void StpPayloadCategoryMapper_finds_tax_exempt_categories(PayrollCategoryType type, int id, bool exempt)
        {
            Assert.Equal(exempt, new StpPayloadCategoryMapper().IsPayrollCategoryTaxExempt(id, type, new[] { 3, 7 }));
        }

        // The employer: an ABN with its branch, or (starting "00") a WPN; a company named on the blacklist sends its id only.
        [Theory]
        [InlineData("Clearwater Pty Ltd", "00123456789", "Clearwater Pty Ltd", null, "00123456789", null)]
        [InlineData("huxleyremove", "53004085616", null, null, null, null)]
        public void StpPayloadMapper_maps_the_employer(string name, string abnWpn, string businessName, string abn, string wpn, string branch)
        {
            var employer = new StpPayloadMapper().MapEmployerDetail(_cfid,
                Make<IPaymentSummaryCompanyDetailsProjection>(c => c.CompanyName = name),
                Make<IPaymentSummaryCompanyContactDetailsProjection>(c => { c.AbnWpn = abnWpn; c.AbnBranch = "001"; }));

            Assert.Equal((_cfid, businessName, abn, wpn, branch), (employer.GlobalId, employer.BusinessName, employer.Abn, employer.Wpn, employer.BranchCode));
        }

        // The employee's residency comes from the tax table's description; no tax table is a resident's.
        [Theory]
        [InlineData("Working Holiday Maker", "WorkingHolidayMaker")]
        [InlineData("Foreign Resident", "NonResident")]
        [InlineData(null, "Resident")]
        public void StpPayloadMapper_reads_the_residency_from_the_tax_table(string taxTable, string residency)
        {
            var employee = new StpPayloadMapper().MapEmployeeDetail(Details(new DateTime(1990, 5, 1), "123456782", taxTable), TaxTables(taxTable));

            Assert.Equal((residency, taxTable ?? ""), (employee.TfnDeclaration.ResidencyStatus, employee.TfnDeclaration.TaxTableDescription));
        }
    }
}
