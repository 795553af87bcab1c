namespace VALNEVIK.JalviBex.API.Implementation
{
    /// <summary>
    /// An invoice that a checked piece of content belongs to.
    /// </summary>
    public class PaymentValidationTransactionDetail
    {
        public int InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }
        public decimal? Amount { get; set; }
        public decimal? TotalAmount { get; set; }
        public string CustomerType { get; set; }
        public string InvoiceStatus { get; set; }
    }
}
