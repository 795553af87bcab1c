// Stand-in for the platform's service event interfaces (VALNEVIK.Huxley.Services.API.Events).
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPIBaseTransferEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        int? CardId { get; set; }
        int? AccountId { get; set; }
        string EventId { get; set; }
        string Memo { get; set; }
    }

    public interface ISAPIBusinessEvent : IBusinessEventBase
    {
    }

    public interface ISAPIGeneralAccountingEvent : IGeneralAccountingEvent, ISAPIBusinessEvent
    {
        bool IsFinanciallyEditable { get; set; }
    }

    /// <summary>Spend money: a payment from a cash account, split over lines.</summary>
    public interface ISAPICashPaymentEvent : ICashPaymentEvent, ISAPIBaseTransferEvent, ISAPIBusinessEvent
    {
        decimal? EffectiveTaxAmount { get; set; }
        string Address { get; set; }
        string Text01 { get; set; }
        string Text02 { get; set; }
        string Text03 { get; set; }
        bool? TaxablePaymentsReporting { get; set; }
    }

    public interface ISAPICashPaymentEventLineBase : ICashPaymentEventLineBase, IFinanceLine
    {
        string Description { get; set; }
    }

    public interface ISAPICashPaymentEventElectronicPaymentLine : ISAPICashPaymentEventLineBase, ICashPaymentEventElectronicPaymentLine
    {
    }

    /// <summary>Receive money: a receipt into a cash account, split over lines.</summary>
    public interface ISAPICashReceiptEvent : ICashReceiptEvent, ISAPIBaseTransferEvent, ISAPIBusinessEvent
    {
        decimal? EffectiveTaxAmount { get; set; }
        IPaymentDetails PaymentBankingDetails { get; set; }
    }

    public interface ISAPICashReceiptEventLineBase : ICashReceiptEventLineBase, IFinanceLine
    {
        string Description { get; set; }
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
