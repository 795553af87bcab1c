// Stand-in for the platform's event line interfaces (VALNEVIK.Huxley.API.Entities.Lines).
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    public interface ICashPaymentEventLineBase : ITaxableLine
    {
    }

    /// <summary>A line of an electronic payment: it pays out the given spend money event.</summary>
    public interface ICashPaymentEventElectronicPaymentLine : ICashPaymentEventLineBase
    {
        int BusinessEventId { get; set; }
    }

    public interface ICashReceiptEventLineBase : ITaxableLine
    {
    }

    /// <summary>A line of a bank deposit: it takes the given receipt to the bank.</summary>
    public interface ICashReceiptEventBankDepositLine : ICashReceiptEventLineBase
    {
        int BusinessEventId { get; set; }
    }

    /// <summary>A line of a business object, kept with its own id.</summary>
    public interface IBusinessObjectLine : IBusinessObject
    {
    }

    public interface IBusinessEventLine : IBusinessObjectLine
    {
    }

    /// <summary>A line that may move stock: a count of an item.</summary>
    public interface IInventoryBasedEventLine : IBusinessEventLine
    {
        int? ItemId { get; set; }
        decimal UnitCount { get; set; }
    }

    /// <summary>A voucher line that posts an amount to an account (a service or account line).</summary>
    public interface IEventVoucherFinancialLine : IBusinessEventLine, IFinanceLine, ITaxableLine
    {
    }

    /// <summary>
    /// A voucher line for a count of an item at a unit price, less a percentage discount, from or
    /// to a location; the tax-inclusive unit prices are kept beside the plain ones.
    /// </summary>
    public interface IEventVoucherItemLine : IInventoryBasedEventLine, IFinanceLine, ITaxableLine
    {
        int? LocationId { get; set; }
        decimal PercentDiscount { get; set; }
        decimal? UnitAmount { get; set; }
        decimal? UnitAmountForeign { get; set; }
        decimal? UnitAmountInclusive { get; set; }
        decimal? UnitAmountInclusiveForeign { get; set; }
    }

    public interface IEventVoucherFreightLine : IBusinessEventLine, IFinanceLine, ITaxableLine
    {
    }

    public interface IEventVoucherMiscellaneousLine : IBusinessEventLine, IFinanceLine, ITaxableLine
    {
    }

    public interface ISaleEventLineBase : IBusinessEventLine
    {
    }

    public interface ISaleEventFinancialLine : ISaleEventLineBase, IEventVoucherFinancialLine
    {
    }

    public interface ISaleEventItemLine : ISaleEventLineBase, IEventVoucherItemLine
    {
    }

    public interface ISaleEventFreightLine : ISaleEventLineBase, IEventVoucherFreightLine
    {
    }

    public interface ISaleEventMiscellaneousLine : ISaleEventLineBase, IEventVoucherMiscellaneousLine
    {
    }

    /// <summary>A sale line with an optional count, unit price and discount.</summary>
    public interface ISaleEventLine : ISaleEventLineBase, IFinanceLine, ITaxableLine
    {
        decimal? UnitCount { get; set; }
        decimal? PercentDiscount { get; set; }
        decimal? UnitAmount { get; set; }
        decimal? UnitAmountForeign { get; set; }
        decimal? UnitAmountInclusive { get; set; }
        decimal? UnitAmountInclusiveForeign { get; set; }
    }

    /// <summary>A sale line that bills units of an activity at a rate.</summary>
    public interface ISaleEventTimeBillingLine : ISaleEventLineBase, ITaxableLine
    {
        decimal UnitCount { get; set; }
        decimal? UnitAmount { get; set; }
        decimal? UnitAmountInclusive { get; set; }
    }

    public interface IPurchaseEventLineBase : IBusinessEventLine
    {
    }

    public interface IPurchaseEventFinancialLine : IPurchaseEventLineBase, IEventVoucherFinancialLine
    {
    }

    public interface IPurchaseEventItemLine : IPurchaseEventLineBase, IEventVoucherItemLine
    {
    }

    public interface IPurchaseEventFreightLine : IPurchaseEventLineBase, IEventVoucherFreightLine
    {
    }

    public interface IPurchaseEventMiscellaneousLine : IPurchaseEventLineBase, IEventVoucherMiscellaneousLine
    {
    }

    /// <summary>A purchase line with an optional count, unit price and discount.</summary>
    public interface IPurchaseEventLine : IPurchaseEventLineBase, IFinanceLine, ITaxableLine
    {
        decimal? UnitCount { get; set; }
        decimal? PercentDiscount { get; set; }
        decimal? UnitAmount { get; set; }
        decimal? UnitAmountForeign { get; set; }
        decimal? UnitAmountInclusive { get; set; }
        decimal? UnitAmountInclusiveForeign { get; set; }
    }

    public interface IFinancialLineBase : ITaxableLine
    {
    }
}
