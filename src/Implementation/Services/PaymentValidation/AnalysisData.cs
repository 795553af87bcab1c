/*
 * Plain data bag for one payment-information check: the operation and company file, the examined
 * resource and its text, whether and where payment details were found, invoice amounts and status,
 * and the rule matches.
 */
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    public class AnalysisData
    {
        public string OperationId { get; set; }
        public string OperationType { get; set; }
        public string CompanyFileGuid { get; set; }
        public string ProductType { get; set; }
        public string ResourceId { get; set; }
        public string ResourceName { get; set; }
        public string ValidationContent { get; set; }
        public bool HasPaymentInformation { get; set; }
        public string PaymentInformationLocation { get; set; }
        public string InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public decimal? Amount { get; set; }
        public decimal? TotalAmount { get; set; }
        public string InvoiceStatus { get; set; }
        public string CustomerType { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add matches without a null check.
        /// </summary>
        public List<MatchResult> Matches { get; set; } = new List<MatchResult>();
    }
}
