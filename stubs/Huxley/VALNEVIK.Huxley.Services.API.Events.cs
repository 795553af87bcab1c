// Stand-in for the platform's service event interfaces (VALNEVIK.Huxley.Services.API.Events).
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPIBaseTransferEvent : IBusinessEventBase
    {
        int? CardId { get; set; }
        int? AccountId { get; set; }
        string EventId { get; set; }
    }

    public interface ISAPICashPaymentEvent : ISAPIBaseTransferEvent
    {
        decimal? Amount { get; set; }
        decimal? EffectiveTaxAmount { get; set; }
    }

    public interface ISAPICashReceiptEvent : ISAPIBaseTransferEvent
    {
        decimal? Amount { get; set; }
        decimal? EffectiveTaxAmount { get; set; }
    }
}
