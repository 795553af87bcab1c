// Stand-in for the platform's service event interfaces (VALNEVIK.Huxley.Services.API.Events): the
// events as the services edit them, and the concrete line classes whose remainders are spread.
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.JalviBex.API.Core;

namespace VALNEVIK.Huxley.Services.API.Events
{
    public interface ISAPIBaseTransferEvent : IBaseTransferEvent, IFinanciallyChangeableEvent
    {
    }

    /// <summary>
    /// A sale or purchase as stored: its tax-inclusive total (and freight), what has been paid on
    /// it, and when it was first entered and closed (paid off).
    /// </summary>
    public interface ISAPIEventVoucher : ISAPIBaseTransferEvent
    {
        decimal? InclusiveAmount { get; set; }
        decimal? InclusiveAmountForeign { get; set; }
        decimal FreightAmount { get; set; }
        decimal? EffectiveTaxAmount { get; set; }
        decimal? PaidToDate { get; set; }
        bool IsOverpaid { get; set; }
        DateTime? DateClosed { get; set; }
        DateTime FirstLoadedDateOccurred { get; set; }
        decimal? FirstLoadedInclusiveAmount { get; set; }
    }

    /// <summary>A business event as stored; it may have been taken to the bank in a deposit.</summary>
    public interface ISAPIBusinessEvent : IBusinessEventBase
    {
        bool IsDeposited { get; set; }
    }

    public interface ISAPIGeneralAccountingEvent : IGeneralAccountingEvent, ISAPIBusinessEvent, IFinanciallyChangeableEvent, ILineCollection, IOccurredEvent
    {
        new IList<IGeneralAccountingEventLine> Lines { get; set; }
        bool IsSystem { get; set; }
        bool DateOccurredIs13Period { get; set; }
        string ForeignCurrencyCode { get; set; }
        int? SourceTemplateId { get; set; }
        int? ReversedGeneralAccountingEventId { get; set; }
    }

    public interface ISAPIGeneralAccountingEventLine : IGeneralAccountingEventLine, IOrderedLine
    {
    }

    /// <summary>Spend money: a payment from a cash account, split over lines.</summary>
    public interface ISAPICashPaymentEvent : ICashPaymentEvent, ISAPIBaseTransferEvent, ISAPIBusinessEvent, IFinanciallyChangeableEvent, ILineCollection, IOccurredEvent
    {
        new IList<ICashPaymentEventLineBase> Lines { get; set; }
        decimal? EffectiveTaxAmount { get; set; }
        string Address { get; set; }
        string Text01 { get; set; }
        string Text02 { get; set; }
        string Text03 { get; set; }
        bool? TaxablePaymentsReporting { get; set; }
        TransactionSourceOption? CashPaymentEventSource { get; set; }
        bool DateOccurredIs13Period { get; set; }
        bool? IsElectronicallyProcessed { get; set; }
        Guid? LifecycleUID { get; set; }
        int? ReversedCashPaymentEventId { get; set; }
    }

    public interface ISAPICashPaymentEventLineBase : ICashPaymentEventLineBase, IFinanceLine
    {
    }

    /// <summary>A line of spend money: an amount (with its tax) paid out to an account.</summary>
    public interface ISAPICashPaymentEventLine : ISAPICashPaymentEventLineBase, IOrderedLine, IBusinessObject
    {
        decimal? UnitCount { get; set; }
    }

    public interface ISAPICashPaymentEventElectronicPaymentLine : ISAPICashPaymentEventLineBase, ICashPaymentEventElectronicPaymentLine
    {
    }

    /// <summary>Receive money: a receipt into a cash account, split over lines.</summary>
    public interface ISAPICashReceiptEvent : ICashReceiptEvent, ISAPIBaseTransferEvent, ISAPIBusinessEvent, IFinanciallyChangeableEvent, ILineCollection, IOccurredEvent
    {
        new IList<ICashReceiptEventLineBase> Lines { get; set; }
        decimal? EffectiveTaxAmount { get; set; }
        IPaymentDetails PaymentBankingDetails { get; set; }
        TransactionSourceOption? CashReceiptEventSource { get; set; }
        bool DateOccurredIs13Period { get; set; }
        bool IsBankDeposit { get; set; }
        int? ReversedCashReceiptEventId { get; set; }
    }

    public interface ISAPICashReceiptEventLineBase : ICashReceiptEventLineBase, IFinanceLine
    {
    }

    /// <summary>A line of receive money: an amount (with its tax) received from an account.</summary>
    public interface ISAPICashReceiptEventLine : ISAPICashReceiptEventLineBase, IOrderedLine, IBusinessObject
    {
        decimal? UnitCount { get; set; }
    }

    /// <summary>A sale as the services edit it, with its salesperson and how the customer may pay it online.</summary>
    public interface ISAPISaleEvent : ISaleEvent, ISAPIEventVoucher, ISAPIBusinessEvent, ICloneable<ISAPISaleEvent>
    {
        int? SalesPersonId { get; set; }
        int? OnlinePaymentMethod { get; set; }
        bool? CanApplySurcharge { get; set; }
        bool? CanApplyBPay { get; set; }
        IDictionary<EventPropertyKeys, PropertyObject> Properties { get; set; }
    }

    /// <summary>A purchase as the services edit it.</summary>
    public interface ISAPIPurchaseEvent : IPurchaseEvent, ISAPIEventVoucher, ISAPIBusinessEvent, ICloneable<ISAPIPurchaseEvent>
    {
        Guid? LifecycleUID { get; set; }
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

    /// <summary>A stored spend money line.</summary>
    public class CashPaymentEventLineBase : ISAPICashPaymentEventLine
    {
        public int Id { get; set; }
        public bool IsNew { get; set; }
        public int LineNumber { get; set; }
        public int? AccountId { get; set; }
        public int? JobId { get; set; }
        public string Description { get; set; }
        public IMutableAmount Amount { get; set; }
        public decimal? AmountForeign { get; set; }
        public decimal? UnitCount { get; set; }
        public ITaxTransaction TaxTransaction { get; set; }
    }

    /// <summary>A stored sale account line.</summary>
    public class SaleEventFinancialLine : ISaleEventFinancialLine
    {
        public int Id { get; set; }
        public bool IsNew { get; set; }
        public int? AccountId { get; set; }
        public int? JobId { get; set; }
        public string Description { get; set; }
        public IMutableAmount Amount { get; set; }
        public decimal? AmountForeign { get; set; }
        public ITaxTransaction TaxTransaction { get; set; }
    }

    /// <summary>A stored purchase account line.</summary>
    public class PurchaseEventFinancialLine : IPurchaseEventFinancialLine
    {
        public int Id { get; set; }
        public bool IsNew { get; set; }
        public int? AccountId { get; set; }
        public int? JobId { get; set; }
        public string Description { get; set; }
        public IMutableAmount Amount { get; set; }
        public decimal? AmountForeign { get; set; }
        public ITaxTransaction TaxTransaction { get; set; }
    }

    /// <summary>A stored receive money line.</summary>
    public class CashReceiptEventLineBase : ISAPICashReceiptEventLine
    {
        public int Id { get; set; }
        public bool IsNew { get; set; }
        public int LineNumber { get; set; }
        public int? AccountId { get; set; }
        public int? JobId { get; set; }
        public string Description { get; set; }
        public IMutableAmount Amount { get; set; }
        public decimal? AmountForeign { get; set; }
        public decimal? UnitCount { get; set; }
        public ITaxTransaction TaxTransaction { get; set; }
    }
}
