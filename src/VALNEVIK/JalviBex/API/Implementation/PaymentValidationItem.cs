using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;

namespace VALNEVIK.JalviBex.API.Implementation
{
    /// <summary>
    /// One piece of content (an invoice comment, e-mail or template) to check for payment information,
    /// with the invoices it belongs to.
    /// </summary>
    public class PaymentValidationItem
    {
        public PaymentResourceType ResourceType { get; set; }
        public string ResourceId { get; set; }
        public string ResourceName { get; set; }
        public string ValidationContent { get; set; }
        public List<PaymentValidationTransactionDetail> TransactionDetails { get; set; } = new List<PaymentValidationTransactionDetail>();
    }
}
