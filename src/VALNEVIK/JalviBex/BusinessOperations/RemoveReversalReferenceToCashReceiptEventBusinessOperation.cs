using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Clears the reversal link of the cash receipts that point at a deleted cash receipt (the one with
    /// record id <see cref="EventId"/>).
    /// </summary>
    public class RemoveReversalReferenceToCashReceiptEventBusinessOperation : IBusinessOperation
    {
        public RemoveReversalReferenceToCashReceiptEventBusinessOperation(ISAPICashReceiptEvent accountingEvent)
        {
            AccountingEvent = accountingEvent;
        }

        public ISAPICashReceiptEvent AccountingEvent { get; }

        public int EventId { get; set; }
    }
}
