// Stand-in for the super clearing service (SuperStream clearing: employee registrations, self-managed funds and
// batch payments of super), part of the loopback stand-in. Signed-in calls carry the user's token (signed in for
// SuperClearingResource) in a "token" header and the company file's id in a "cfid" header. It keeps each company
// file's employees, funds and batch payments and answers from them; the fund products and electronic service
// addresses come from the data file it ships (Data/SuperClearing.json). A refusal is answered {code, message} with
// the service's own codes (10001 sign-in failed, 10005 wrong SMS code, 10012 invalid batch, 10019 field errors...).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VALNEVIK.Stubs.WebServices
{
    public partial class LoopbackWebServices
    {
        /// <summary>The resource a user signs in for to use the super clearing service.</summary>
        public const string SuperClearingResource = "superclearing";

        private static readonly Lazy<JObject> SuperClearingData = new Lazy<JObject>(() =>
        {
            using (var reader = new StreamReader(typeof(LoopbackWebServices).Assembly.GetManifestResourceStream("SuperClearing.json")))
            {
                return JObject.Parse(reader.ReadToEnd());
            }
        });

        private static readonly Dictionary<int, string> BatchStatusTitles = new Dictionary<int, string>
        {
            { SuperClearingBatch.Calculated, "Calculated" },
            { SuperClearingBatch.AwaitingAuthorisation, "Awaiting authorisation" },
            { SuperClearingBatch.Authorised, "Authorised" },
        };

        private readonly ConcurrentDictionary<Guid, SuperClearingCompany> _superClearingCompanies = new ConcurrentDictionary<Guid, SuperClearingCompany>();
        private int _superClearingLastId;

        /// <summary>The service's base URL (ends in "/").</summary>
        public string SuperClearingUrl => BaseUrl + "superclearing/";

        /// <summary>The service is unavailable to versions of the program below this one.</summary>
        private static readonly Version SuperClearingMinimumVersion = new Version(2019, 1);

        /// <summary>Versions from the minimum up to below this one may only register; from this one on, everything is available.</summary>
        private static readonly Version SuperClearingPaymentsVersion = new Version(2020, 1);

        /// <summary>A company file's records (created empty: not registered, agreement not approved).</summary>
        public SuperClearingCompany SuperClearing(Guid cfid) => _superClearingCompanies.GetOrAdd(cfid, _ => new SuperClearingCompany());

        private void MapSuperClearing()
        {
            Map("GET", "superclearing/api/service_status", request =>
            {
                var code = !Version.TryParse(request.QueryValue("version"), out var version) || version < SuperClearingMinimumVersion ? 0
                    : version < SuperClearingPaymentsVersion ? 1
                    : 2;
                return LoopbackResponse.Json(new { code, title = code == 0 ? "Unavailable" : code == 1 ? "Registration only" : "Available" });
            });
            Map("GET", "superclearing/api/company_registration_status", request =>
            {
                var status = request.QueryGuid("cfid") is Guid cfid ? SuperClearing(cfid).RegistrationStatus : null;
                return LoopbackResponse.Json(new
                {
                    status_code = status ?? "0",
                    status_text = status == "1" ? "In progress" : status == "2" ? "Registered" : "Not registered"
                });
            });
            Map("GET", "superclearing/api/registrations/cfid/{cfid}/agreement_approved", request =>
                LoopbackResponse.Json(new
                {
                    agreement_approved = Guid.TryParse(request.RouteValues["cfid"], out var cfid) && SuperClearing(cfid).AgreementApproved
                }));
            Map("GET", "superclearing/api/super_products", request =>
                LoopbackResponse.Json(new { super_products = SuperClearingData.Value["super_products"] }));
            Map("GET", "superclearing/api/electronic_service_addresses", request =>
                LoopbackResponse.Json(new { electronic_service_addresses = SuperClearingData.Value["electronic_service_addresses"] }));

            Map("POST", "superclearing/api/employees/batch_create", SignedIn(RegisterEmployees));
            Map("PUT", "superclearing/api/employees/batch_update", SignedIn(UpdateEmployees));
            Map("POST", "superclearing/api/smsf", SignedIn(RegisterSelfManagedFund));
            Map("POST", "superclearing/api/batch_payments", SignedIn(CreateBatchPayment));
            Map("GET", "superclearing/api/batch_payments/status", SignedIn((request, company) =>
            {
                var ids = (request.QueryValue("ids") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse);
                return LoopbackResponse.Json(new
                {
                    batch_payments = ids.Where(company.BatchPayments.ContainsKey)
                        .Select(id => new { id, status = BatchStatus(company.BatchPayments[id]) })
                });
            }));
            Map("POST", "superclearing/api/batch_payments/{id}/authorisations", SignedIn((request, company) =>
                WithBatch(request, company, batch =>
                {
                    if (batch.StatusCode == SuperClearingBatch.Authorised)
                    {
                        return SuperClearingError(422, 10009, "The batch payment has already been authorised.");
                    }

                    var authorisationId = NextSuperClearingId().ToString();
                    batch.SmsCodes[authorisationId] = Random.Shared.Next(0, 1000000).ToString("D6");
                    batch.StatusCode = SuperClearingBatch.AwaitingAuthorisation;
                    return LoopbackResponse.Json(new
                    {
                        authorisation = new { id = authorisationId, _embedded = new { status = BatchStatus(batch) } }
                    });
                })));
            Map("PUT", "superclearing/api/batch_payments/{id}/authorisations/{authorisation}/verify", SignedIn((request, company) =>
                WithBatch(request, company, batch =>
                {
                    if (!batch.SmsCodes.TryGetValue(request.RouteValues["authorisation"], out var smsCode))
                    {
                        return SuperClearingError(422, 10008, "The authorisation is not valid.");
                    }

                    if ((string)JObject.Parse(request.Body)["sms_code"] != smsCode)
                    {
                        return SuperClearingError(422, 10005, "The SMS code is not correct.");
                    }

                    batch.SmsCodes.TryRemove(request.RouteValues["authorisation"], out _);
                    batch.StatusCode = SuperClearingBatch.Authorised;
                    return LoopbackResponse.Json(new { status = BatchStatus(batch) });
                })));
            // A kept batch passed validation when it was created (CreateBatchPayment refuses an invalid one): no errors.
            Map("GET", "superclearing/api/batch_payments/{id}/errors", SignedIn((request, company) =>
                WithBatch(request, company, batch => LoopbackResponse.Json(new { message = string.Empty }))));
            Map("PUT", "superclearing/api/batch_payments/{id}/reversal_completed", SignedIn((request, company) =>
                WithBatch(request, company, batch =>
                {
                    batch.StatusCode = SuperClearingBatch.Calculated;
                    return LoopbackResponse.Status(200);
                })));
        }

        /// <summary>The route for a signed-in call: an unknown token is refused (401), as is a missing company file (403).</summary>
        private Func<LoopbackRequest, LoopbackResponse> SignedIn(Func<LoopbackRequest, SuperClearingCompany, LoopbackResponse> handler)
        {
            return request =>
            {
                if (!(request.Headers.TryGetValue("token", out var token) && _tokenResources.TryGetValue(token, out var resource) && resource == SuperClearingResource))
                {
                    return SuperClearingError(401, 10001, "The token is not valid for the super clearing service.");
                }

                return request.Headers.TryGetValue("cfid", out var header) && Guid.TryParse(header, out var cfid)
                    ? handler(request, SuperClearing(cfid))
                    : SuperClearingError(403, 10001, "The company file is not identified.");
            };
        }

        private LoopbackResponse RegisterEmployees(LoopbackRequest request, SuperClearingCompany company)
        {
            var employees = (JArray)JObject.Parse(request.Body)["employees"];
            var errors = EmployeeErrors(employees, company);
            if (errors.Count > 0)
            {
                return SuperClearingError(422, 10019, JsonConvert.SerializeObject(errors));
            }

            var registered = new List<object>();
            foreach (JObject employee in employees)
            {
                var id = NextSuperClearingId();
                employee["id"] = id;
                company.Employees[id] = employee;
                registered.Add(new { originating_id = (int)employee["originating_id"], id });
            }

            return LoopbackResponse.Json(new { employees = registered });
        }

        private LoopbackResponse UpdateEmployees(LoopbackRequest request, SuperClearingCompany company)
        {
            var employees = (JArray)JObject.Parse(request.Body)["employees"];
            var unknown = employees.Where(a => !company.Employees.ContainsKey((int)a["id"])).Select(a => (int)a["id"]).ToList();
            if (unknown.Count > 0)
            {
                return SuperClearingError(422, 10000, "No employee is registered with id " + string.Join(", ", unknown) + ".");
            }

            var errors = EmployeeErrors(employees, company);
            if (errors.Count > 0)
            {
                return SuperClearingError(422, 10019, JsonConvert.SerializeObject(errors));
            }

            foreach (JObject employee in employees)
            {
                company.Employees[(int)employee["id"]] = employee;
            }

            return LoopbackResponse.Status(200);
        }

        /// <summary>
        /// Field errors, keyed "employees[i].field": a name is required, an APRA fund (type 0) is a listed product, a
        /// self-managed fund (type 1) is one registered by this company file.
        /// </summary>
        private static Dictionary<string, string> EmployeeErrors(JArray employees, SuperClearingCompany company)
        {
            var errors = new Dictionary<string, string>();
            for (var i = 0; i < employees.Count; i++)
            {
                var employee = employees[i];
                foreach (var field in new[] { "first_name", "last_name" }.Where(a => string.IsNullOrWhiteSpace((string)employee[a])))
                {
                    errors[$"employees[{i}].{field}"] = "can't be blank";
                }

                if ((int)employee["super_fund_type"] == 0 && !SuperClearingData.Value["super_products"].Any(a => (string)a["usi"] == (string)employee["usi"]))
                {
                    errors[$"employees[{i}].usi"] = "is not a known fund product";
                }

                if ((int)employee["super_fund_type"] == 1 && !company.SelfManagedFunds.ContainsKey((string)employee["self_managed_super_product_id"] ?? string.Empty))
                {
                    errors[$"employees[{i}].self_managed_super_product_id"] = "is not a registered self-managed fund";
                }
            }

            return errors;
        }

        /// <summary>An ABN of 11 digits, a listed electronic service address, a BSB of 6 digits and an account number.</summary>
        private LoopbackResponse RegisterSelfManagedFund(LoopbackRequest request, SuperClearingCompany company)
        {
            var fund = (JObject)JObject.Parse(request.Body)["smsf"];
            var errors = new Dictionary<string, string>();
            if (!IsDigits((string)fund["abn"], 11))
            {
                errors["abn"] = "must be 11 digits";
            }

            if (!SuperClearingData.Value["electronic_service_addresses"].Any(a => (string)a["alias"] == (string)fund["esa"]))
            {
                errors["esa"] = "is not a known electronic service address";
            }

            if (!IsDigits((string)fund["bsb"], 6))
            {
                errors["bsb"] = "must be 6 digits";
            }

            if (string.IsNullOrWhiteSpace((string)fund["account_number"]))
            {
                errors["account_number"] = "can't be blank";
            }

            if (errors.Count > 0)
            {
                return SuperClearingError(422, 10019, JsonConvert.SerializeObject(errors));
            }

            var id = "SMSF" + NextSuperClearingId();
            company.SelfManagedFunds[id] = fund;
            return LoopbackResponse.Json(new { id });
        }

        /// <summary>Every contribution must be for an employee registered by this company file; the batch starts calculated.</summary>
        private LoopbackResponse CreateBatchPayment(LoopbackRequest request, SuperClearingCompany company)
        {
            var payment = (JObject)JObject.Parse(request.Body)["batch_payment"];
            var contributions = (JArray)payment["contributions_attributes"];
            if (contributions == null || contributions.Count == 0)
            {
                return SuperClearingError(422, 10012, "A batch payment needs at least one contribution.");
            }

            var unregistered = contributions.Select(a => (int)a["employee_id"]).Where(a => !company.Employees.ContainsKey(a)).Distinct().ToList();
            if (unregistered.Count > 0)
            {
                return SuperClearingError(422, 10012, "The batch payment is not valid.",
                    unregistered.Select(a => new { employee_id = a, message = "The employee is not registered.", code = 0 }));
            }

            var batch = new SuperClearingBatch { Id = NextSuperClearingId(), Payment = payment, StatusCode = SuperClearingBatch.Calculated };
            company.BatchPayments[batch.Id] = batch;
            return LoopbackResponse.Json(new
            {
                batch_payment = new { id = batch.Id.ToString(), cfid = request.Headers["cfid"], _embedded = new { status = BatchStatus(batch) } }
            });
        }

        private static LoopbackResponse WithBatch(LoopbackRequest request, SuperClearingCompany company, Func<SuperClearingBatch, LoopbackResponse> handler) =>
            int.TryParse(request.RouteValues["id"], out var id) && company.BatchPayments.TryGetValue(id, out var batch)
                ? handler(batch)
                : SuperClearingError(422, 10000, "No batch payment has id " + request.RouteValues["id"] + ".");

        private static object BatchStatus(SuperClearingBatch batch) => new { code = batch.StatusCode, title = BatchStatusTitles[batch.StatusCode] };

        private static LoopbackResponse SuperClearingError(int statusCode, int code, string message, object errors = null) =>
            new LoopbackResponse { StatusCode = statusCode, Body = new { code, message, status = statusCode, errors } };

        private static bool IsDigits(string value, int length) => value != null && value.Length == length && value.All(char.IsDigit);

        private int NextSuperClearingId() => Interlocked.Increment(ref _superClearingLastId);
    }

    /// <summary>What the super clearing service holds for one company file.</summary>
    public class SuperClearingCompany
    {
        /// <summary>The sign-up state: null not registered, "1" in progress, "2" registered.</summary>
        public string RegistrationStatus { get; set; }

        public bool AgreementApproved { get; set; }

        /// <summary>The registered employees as last sent, by the registration id the service gave.</summary>
        public ConcurrentDictionary<int, JObject> Employees { get; } = new ConcurrentDictionary<int, JObject>();

        /// <summary>The registered self-managed funds as sent, by the id the service gave.</summary>
        public ConcurrentDictionary<string, JObject> SelfManagedFunds { get; } = new ConcurrentDictionary<string, JObject>();

        public ConcurrentDictionary<int, SuperClearingBatch> BatchPayments { get; } = new ConcurrentDictionary<int, SuperClearingBatch>();
    }

    /// <summary>A batch payment of super, with the SMS codes sent for its open authorisations.</summary>
    public class SuperClearingBatch
    {
        public const int Calculated = 1;
        public const int AwaitingAuthorisation = 2;
        public const int Authorised = 3;

        public int Id { get; set; }

        /// <summary>The batch as sent.</summary>
        public JObject Payment { get; set; }

        public int StatusCode { get; set; }

        /// <summary>The SMS code sent to the authoriser, by authorisation id.</summary>
        public ConcurrentDictionary<string, string> SmsCodes { get; } = new ConcurrentDictionary<string, string>();
    }
}
