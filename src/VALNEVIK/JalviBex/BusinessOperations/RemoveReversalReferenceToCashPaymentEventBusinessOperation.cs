using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Clears the reversal link of the cash payments that point at a deleted cash payment (the one with
    /// record id <see cref="EventId"/>).
    /// </summary>
    public class RemoveReversalReferenceToCashPaymentEventBusinessOperation : IBusinessOperation
    {
        public RemoveReversalReferenceToCashPaymentEventBusinessOperation(ISAPICashPaymentEvent accountingEvent)
        {
            AccountingEvent = accountingEvent;
        }

        public ISAPICashPaymentEvent AccountingEvent { get; }

        public int EventId { get; set; }
    }
}
