/*
 * Builds batch payment requests from a superannuation pay event and maps the batch payment
 * response back into a result. The main Map joins each event line to its employee reference data
 * by line ID. It then groups lines per card and contribution basis, sums them, and emits
 * contributions in cents with inclusive UTC period bounds. A second overload reuses the same
 * period bounds for contributions built elsewhere. A lookup method maps registration IDs back to
 * line IDs, matching the EmployeeId that Map puts on each contribution.
 */
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Utilities;
using System;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperPaymentMapper : IMSuperPaymentMapper
    {
        public MSuperBatchPaymentRequest Map(IMSuperPayment payment)
        {
            // Lines sharing a CardId and contribution basis become one entry. Registration and
            // product IDs come from the group's first line, the amount is the group total, and the
            // period spans the earliest start to the latest end. Groups are sorted by card, then
            // basis.
            var lines =
                from line in payment.PaySuperannuationEvent.Lines
                let details = payment.ReferenceData.PaySuperEmployees[line.EmployeePaymentEventLineId]
                select new
                {
                    line.EmployeePaymentEventLineId,
                    line.Amount,
                    details.CardId,
                    details.SuperProductId,
                    details.PayrollContributionsBasis,
                    details.LiveCardRegistrationProjection.RegistrationId,
                    line.PayPeriodStart,
                    line.PayPeriodEnd
                } into a
                group a by new
                { CardId = a.CardId, ContributionBasis = a.PayrollContributionsBasis } into g
                orderby g.Key.CardId, g.Key.ContributionBasis
                select new { CardId = g.Key.CardId,
                             ContributionBasis=g.Key.ContributionBasis,
                            EmployeeRegistrationId = g.First().RegistrationId,
                            SuperProductId=g.First().SuperProductId,
                            Amount=g.Sum(a=>a.Amount.Value),
                            PayPeriodStart=g.Min(a=>a.PayPeriodStart),
                            PayPeriodEnd=g.Max(a=>a.PayPeriodEnd)};

            // Filtering happens after summing, so opposite amounts within a group net off. For
            // example, 100 and -30 give 70, which is kept, while 50 and -50 give 0, which is
            // dropped.
            var contributions =
                
                from line in lines
                where line.Amount>decimal.Zero
                select new SuperContribution
                {
                    EmployeeId = line.EmployeeRegistrationId,
                    ContributionType = line.ContributionBasis.ToString(),
                    Amount = RoundingUtility.Round(line.Amount*100,0).ToString("F0"),
                    
                    PayPeriodStart = DateUtility.ToKind(line.PayPeriodStart, DateTimeKind.Utc),
                    PayPeriodEnd = DateUtility.ToKind(line.PayPeriodEnd.AddDays(1).AddSeconds(-1), DateTimeKind.Utc)
                };


            return new MSuperBatchPaymentRequest
            {
                BatchPayment = new BatchPayment
                {
                    PeriodFrom = DateUtility.ToKind(payment.PaySuperannuationEvent.DatedFrom.Date, DateTimeKind.Utc),
                    PeriodTo = DateUtility.ToKind(payment.PaySuperannuationEvent.DatedTo.Date.AddDays(1).AddSeconds(-1), DateTimeKind.Utc),
                    Contributions = contributions.ToArray()
                }
            };
        }

        /// <summary>
        /// Uses the same period rules as the other overload but takes the contributions as given,
        /// with no grouping, filtering or cents conversion.
        /// </summary>
        public MSuperBatchPaymentRequest Map(IMSuperPayment payment, SuperContribution[] contributions)
        {
            return new MSuperBatchPaymentRequest
            {
                BatchPayment = new BatchPayment
                {
                    PeriodFrom = DateUtility.ToKind(payment.PaySuperannuationEvent.DatedFrom.Date, DateTimeKind.Utc),
                    PeriodTo = DateUtility.ToKind(payment.PaySuperannuationEvent.DatedTo.Date.AddDays(1).AddSeconds(-1), DateTimeKind.Utc),
                    Contributions = contributions
                }
            };
        }

        /// <summary>
        /// Copies the batch ID and the status title and code out of the response's embedded status.
        /// </summary>
        public IMSuperPaymentResult Map(MSuperBatchPaymentResponse model)
        {
            return new MSuperPaymentResult
            {
                BatchPaymentId = model.BatchPayment.Id,
                StatusMessage = model.BatchPayment.Embedded.Status.Title,
                StatusCode = model.BatchPayment.Embedded.Status.Code
            };
        }

        /// <summary>
        /// Builds a lookup from payroll card registration ID to the payment line IDs for that registration.
        /// </summary>
        public System.Collections.Generic.IDictionary<int, System.Collections.Generic.IList<int>> BuildRegistrationIdToLineIdsLookup(IMSuperPayment payment)
        {
            var result = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.IList<int>>();
            foreach (var line in payment.PaySuperannuationEvent.Lines)
            {
                var details = payment.ReferenceData.PaySuperEmployees[line.EmployeePaymentEventLineId];
                // The null-conditional skips lines whose employee has no projection or no
                // registration ID, so those lines never appear in the lookup.
                var registrationId = details.LiveCardRegistrationProjection?.RegistrationId;
                if (registrationId == null)
                    continue;
                if (!result.TryGetValue(registrationId.Value, out var lineIds))
                {
                    lineIds = new System.Collections.Generic.List<int>();
                    result[registrationId.Value] = lineIds;
                }
                // Within each list, line IDs keep the order of the event's Lines.
                lineIds.Add(line.EmployeePaymentEventLineId);
            }
            return result;
        }
    }
    /// <summary>
    /// Flat result returned by Map for the batch payment response, carrying the batch ID and its
    /// status text and code.
    /// </summary>
    public class MSuperPaymentResult : VALNEVIK.JalviBex.BusinessLayer.API.Services.IMSuperPaymentResult
    {
        public string BatchPaymentId { get; set; }

        public string StatusMessage { get; set; }

        public int StatusCode { get; set; }
    }
}
