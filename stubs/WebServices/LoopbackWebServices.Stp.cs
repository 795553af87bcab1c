// Stand-in for the Single Touch Payroll gateway, part of the loopback stand-in. It takes a JSON:API pay event from a
// caller signed in for StpResource, refuses one without the fields it needs (422, the missing fields named), and keeps
// the pay run by company file (the employer's global id) and pay run id; it answers a kept pay run's status and
// details and takes its declaration. Data validation (signed in) and the readiness check (no token: its client sends
// none) answer with the faults found in what they are sent: an employer without an ABN or WPN, an employee without a
// tax file number or date of birth and, in the readiness check, an earnings category with no ATO reporting category.
// A declared pay run with faulty employees has failed (ERROR) or, when some employees are sound, partly (PARTIAL_ERROR).
// For a company file it holds pay runs of, it answers the latest pay run's status (the last submitted;
// stp/businesses/{cfid}/latest-payrun-status), the business (stp/businesses/{cfid}: its global id, ABN and STP phase
// from that pay run; a previous BMS id and its sent flag that a test's own call may set) and the declarer check
// (stp/authorized-declarers, the file named in the resource-id header); a file it holds none of gets 404, and
// from the declarer check a refusal (403).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace VALNEVIK.Stubs.WebServices
{
    public partial class LoopbackWebServices
    {
        /// <summary>The resource a caller signs in for to use the STP gateway.</summary>
        public const string StpResource = "stp";

        /// <summary>Where pay events are posted.</summary>
        public string StpPayEventUrl => BaseUrl + "stp/payevents";

        /// <summary>
        /// A pay run's status: {0} the company file id, {1} the pay run id (its details are the same less "/status"; the
        /// business and its latest pay run's status are the same less "/payruns/{1}/status", the latter plus "/latest-payrun-status").
        /// </summary>
        public string StpPayEventStatusUrl => BaseUrl + "stp/businesses/{0}/payruns/{1}/status";

        public string StpDeclarationUrl => BaseUrl + "stp/declarations";

        public string StpDataValidationUrl => BaseUrl + "stp/validations";

        public string StpReadinessCheckUrl => BaseUrl + "stp/readiness-checks";

        /// <summary>The business: {0} the company file id.</summary>
        public string StpBusinessDetailsUrl => BaseUrl + "stp/businesses/{0}";

        /// <summary>Whether the signed-in user may declare for the company file its request names.</summary>
        public string StpUserAuthorizationUrl => BaseUrl + "stp/authorized-declarers";

        /// <summary>The pay runs sent, by company file id and pay run id.</summary>
        public ConcurrentDictionary<(Guid CompanyFileId, Guid PayRunId), StpPayRun> StpPayRuns { get; } = new ConcurrentDictionary<(Guid, Guid), StpPayRun>();

        /// <summary>A company file's previous BMS id and whether it was sent; absent: none.</summary>
        public ConcurrentDictionary<Guid, (string Id, bool Sent)> StpPreviousBmsIds { get; } = new ConcurrentDictionary<Guid, (string, bool)>();

        private void MapStp()
        {
            Map("POST", "stp/payevents", request =>
            {
                var payRun = (JObject)JObject.Parse(request.Body)["data"]?["attributes"];
                var missing = new[] { "payrunId", "employerDetails.globalId" }
                    .Where(a => StpGuid(payRun?.SelectToken(a)) == null)
                    .Concat(payRun?["payEvents"]?.HasValues == true ? new string[0] : new[] { "payEvents" })
                    .Concat(payRun?["payEvents"]?.Where(a => a["employeeDetails"]?["employeeId"] == null).Select(a => "payEvents.employeeDetails.employeeId") ?? new string[0])
                    .ToList();
                if (missing.Any())
                {
                    return new LoopbackResponse { StatusCode = 422, Body = new { errors = missing.Select(a => new { code = "REQUIRED", detail = a }) } };
                }

                StpPayRuns[(StpGuid(payRun.SelectToken("employerDetails.globalId")).Value, StpGuid(payRun["payrunId"]).Value)] = new StpPayRun { Payload = payRun };
                return new LoopbackResponse { StatusCode = 202 };
            }, StpResource);
            Map("GET", "stp/businesses/{cfid}/payruns/{id}/status", request => WithStpPayRun(request, StpStatus), StpResource);
            Map("GET", "stp/businesses/{cfid}/latest-payrun-status", request => WithStpPayRun(request, StpStatus), StpResource);
            Map("GET", "stp/businesses/{cfid}", request => WithStpPayRun(request, (_, payRun) =>
            {
                var cfid = StpGuid(request.RouteValues["cfid"]).Value;
                StpPreviousBmsIds.TryGetValue(cfid, out var previous);
                return LoopbackResponse.Json(new
                {
                    data = new
                    {
                        id = cfid,
                        type = "Business",
                        attributes = new
                        {
                            globalId = cfid,
                            abn = payRun.Payload["employerDetails"]["abn"],
                            stpPhase = (string)payRun.Payload.SelectToken("metadata.stpPhase") == "Phase2" ? 2 : 1,
                            previousBmsId = previous.Id,
                            isPreviousBmsIdSent = previous.Sent,
                        },
                    },
                });
            }), StpResource);
            Map("GET", "stp/authorized-declarers", request =>
                LoopbackResponse.Status(StpPayRuns.Keys.Any(a => a.CompanyFileId == StpGuid(request.Headers.GetValueOrDefault("x-myobapi-resourceid"))) ? 200 : 403), StpResource);
            Map("GET", "stp/businesses/{cfid}/payruns/{id}", request => WithStpPayRun(request, (id, payRun) =>
                LoopbackResponse.Json(new
                {
                    data = new
                    {
                        id,
                        type = "PayRun",
                        attributes = new
                        {
                            status = payRun.Status,
                            payOnDate = payRun.Payload["payOnDate"],
                            startDate = payRun.Payload["startDate"],
                            endDate = payRun.Payload["endDate"],
                            employeeErrors = ((JArray)payRun.Payload["payEvents"]).Select(a => new
                            {
                                id = a["payId"],
                                name = StpName(a["employeeDetails"]),
                                errors = StpEmployeeFaults(a["employeeDetails"]).Select(f => new { errorCode = f.Code, text = f.Text }),
                            }).Where(a => a.errors.Any()),
                            employerErrors = new { id = Guid.Parse(request.RouteValues["cfid"]), errors = StpEmployerFaults(payRun.Payload["employerDetails"]).Select(f => new { errorCode = f.Code, text = f.Text }) },
                            payrunErrors = new { id, errors = new object[0] },
                        },
                    },
                })), StpResource);
            Map("POST", "stp/declarations", request =>
            {
                var declaration = JObject.Parse(request.Body)["data"];
                var key = (StpGuid(declaration?["attributes"]?["companyFileId"]) ?? Guid.Empty, StpGuid(declaration?["id"]) ?? Guid.Empty);
                if (!StpPayRuns.TryGetValue(key, out var payRun))
                {
                    return LoopbackResponse.Status(404);
                }

                var sender = (string)declaration["attributes"]["authorizedSenderName"];
                if (string.IsNullOrWhiteSpace(sender))
                {
                    return new LoopbackResponse { StatusCode = 422, Body = new { errors = new[] { new { code = "REQUIRED", detail = "authorizedSenderName" } } } };
                }

                payRun.DeclaredBy = sender;
                return LoopbackResponse.Json(new { data = new { type = "Declaration", id = key.Item2, attributes = new { status = payRun.Status } } });
            }, StpResource);
            Map("POST", "stp/validations", request =>
            {
                var payRun = JObject.Parse(request.Body)["data"]?["attributes"];
                return LoopbackResponse.Json(new
                {
                    data = new
                    {
                        attributes = new
                        {
                            businessErrors = new { id = payRun?["employerDetails"]?["globalId"], errors = StpEmployerFaults(payRun?["employerDetails"]).Select(f => new { errorCode = f.Code, text = f.Text, concept = "Employer" }) },
                            payrunErrors = new { id = payRun?["payrunId"], errors = new object[0] },
                            employeeErrors = (payRun?["payEvents"] ?? new JArray()).Select(a => a["employeeDetails"]).Select(a => new
                            {
                                id = a?["employeeId"],
                                name = StpName(a),
                                errors = StpEmployeeFaults(a).Select(f => new { errorCode = f.Code, text = f.Text, concept = "Employee" }),
                            }).Where(a => a.errors.Any()),
                        },
                    },
                });
            }, StpResource);
            Map("POST", "stp/readiness-checks", request =>
            {
                var check = JObject.Parse(request.Body)["data"]?["attributes"];
                var employerErrors = StpEmployerFaults(check?["employerDetails"]).Select(f => new { message = f.Text }).ToList();
                var employeeErrors = (check?["employees"] ?? new JArray()).Select(a => new
                {
                    id = a["employeeId"],
                    entityId = a["entityId"],
                    name = StpName(a),
                    errors = StpEmployeeFaults(a).Select(f => new { message = f.Text }).ToList(),
                }).Where(a => a.errors.Any()).ToList();
                var uncategorised = (check?["payrollCategories"]?["earnings"] ?? new JArray())
                    .Where(a => (string)a[(string)check["metadata"]?["stpPhase"] == "Phase2" ? "stp2Category" : "stpCategory"] == "NOT_REPORTABLE")
                    .Select(a => new { entityId = (string)a["entityId"], name = a["name"] }).ToList();
                if (!employerErrors.Any() && !employeeErrors.Any() && !uncategorised.Any())
                {
                    return LoopbackResponse.Json(new { data = new { type = "ReadinessCheck", attributes = new { } } });
                }

                return new LoopbackResponse
                {
                    StatusCode = 422,
                    Body = new
                    {
                        data = new
                        {
                            type = "ReadinessCheck",
                            attributes = new
                            {
                                employerErrors = new { errors = employerErrors },
                                employeeErrors,
                                stpCategoryErrors = new[]
                                {
                                    new { payrollCategoryGroups = new[] { new { payrollCategoryType = new { name = "Earnings" }, payrollCategories = uncategorised } } },
                                },
                            },
                        },
                    },
                };
            });
        }

        /// <summary>Answers from the company file's pay run the route names or, naming none, the one submitted last; 404 without one.</summary>
        private LoopbackResponse WithStpPayRun(LoopbackRequest request, Func<Guid, StpPayRun, LoopbackResponse> handler)
        {
            var id = request.RouteValues.TryGetValue("id", out var named) ? StpGuid(named) : null;
            var payRun = StpPayRuns.Where(a => a.Key.CompanyFileId == StpGuid(request.RouteValues["cfid"]) && (named == null || a.Key.PayRunId == id))
                .OrderBy(a => (DateTime?)a.Value.Payload["submissionTime"]).LastOrDefault();
            return payRun.Value == null ? LoopbackResponse.Status(404) : handler(payRun.Key.PayRunId, payRun.Value);
        }

        private static LoopbackResponse StpStatus(Guid id, StpPayRun payRun) => LoopbackResponse.Json(new { data = new { id, attributes = new { status = payRun.Status } } });

        private static Guid? StpGuid(JToken token) => Guid.TryParse((string)token, out var guid) && guid != Guid.Empty ? guid : (Guid?)null;

        private static string StpName(JToken employee) => $"{employee?["firstName"]} {employee?["lastName"]}".Trim();

        private static IEnumerable<(string Code, string Text)> StpEmployerFaults(JToken employer)
        {
            if (string.IsNullOrEmpty((string)employer?["abn"]) && string.IsNullOrEmpty((string)employer?["wpn"]))
            {
                yield return ("EMPLOYER_ABN_MISSING", "The employer has no ABN or WPN.");
            }
        }

        internal static IEnumerable<(string Code, string Text)> StpEmployeeFaults(JToken employee)
        {
            if (string.IsNullOrEmpty((string)employee?["tfnDeclaration"]?["tfn"]))
            {
                yield return ("EMPLOYEE_TFN_MISSING", "The employee has no tax file number.");
            }

            if (employee?["birthDate"] == null || employee["birthDate"].Type == JTokenType.Null)
            {
                yield return ("EMPLOYEE_BIRTH_DATE_MISSING", "The employee has no date of birth.");
            }
        }
    }

    /// <summary>A pay run the STP gateway was sent (its JSON:API attributes) and who declared it.</summary>
    public class StpPayRun
    {
        public JObject Payload { get; set; }

        public string DeclaredBy { get; set; }

        /// <summary>NO_DECLARATION until declared; then SUCCESS, or ERROR / PARTIAL_ERROR when all / some employees are faulty.</summary>
        public string Status
        {
            get
            {
                if (DeclaredBy == null)
                {
                    return "NO_DECLARATION";
                }

                var employees = Payload["payEvents"].Select(a => a["employeeDetails"]).ToList();
                var faulty = employees.Count(a => LoopbackWebServices.StpEmployeeFaults(a).Any());
                return faulty == 0 ? "SUCCESS" : faulty == employees.Count ? "ERROR" : "PARTIAL_ERROR";
            }
        }
    }
}
