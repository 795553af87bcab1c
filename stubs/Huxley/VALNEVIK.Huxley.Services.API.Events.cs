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

    public interface ISAPIBusinessEvent : IBusinessEventBase
    {
    }

    public interface ISAPIGeneralAccountingEvent : IGeneralAccountingEvent, ISAPIBusinessEvent
    {
        bool IsFinanciallyEditable { get; set; }
    }

    public interface ISAPICashReceiptEvent : ISAPIBaseTransferEvent, ISAPIBusinessEvent
    {
        decimal? Amount { get; set; }
        decimal? EffectiveTaxAmount { get; set; }
    }

    public interface ISAPICashPaymentEvent : ISAPIBaseTransferEvent, ISAPIBusinessEvent
    {
        decimal? Amount { get; set; }
        decimal? EffectiveTaxAmount { get; set; }
    }

    public interface ISAPISaleEvent : ISAPIBusinessEvent
    {
    }

    public interface ISAPIPurchaseEvent : ISAPIBusinessEvent
    {
    }

    public interface ISAPIBuildItemEvent : ISAPIBusinessEvent
    {
    }

    public interface ISAPIInventoryAdjustmentEvent : ISAPIBusinessEvent
    {
    }

    public interface ISAPIReceivePaymentEvent : ISAPIBusinessEvent
    {
    }

    public interface ISAPIPayRefundEvent : ISAPIBusinessEvent
    {
    }

    public interface ISAPIPayBillEvent : ISAPIBusinessEvent
    {
    }

    public interface ISAPIReceiveRefundEvent : ISAPIBusinessEvent
    {
    }

    public interface ISAPITransferMoneyEvent : ISAPIBusinessEvent
    {
    }
}
