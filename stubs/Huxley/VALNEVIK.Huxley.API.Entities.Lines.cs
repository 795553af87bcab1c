// Stand-in for the platform's event line interfaces (VALNEVIK.Huxley.API.Entities.Lines).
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

    public interface ISaleEventLineBase
    {
    }

    public interface IPurchaseEventLineBase
    {
    }

    public interface IPurchaseEventItemLine : IPurchaseEventLineBase
    {
    }

    public interface IFinancialLineBase : ITaxableLine
    {
    }
}
