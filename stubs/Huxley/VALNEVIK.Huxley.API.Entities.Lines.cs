// Stand-in for the platform's event line interfaces (VALNEVIK.Huxley.API.Entities.Lines).
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    public interface ICashPaymentEventLineBase : ITaxableLine
    {
    }

    public interface ICashPaymentEventElectronicPaymentLine : ICashPaymentEventLineBase
    {
    }

    public interface ICashReceiptEventLineBase : ITaxableLine
    {
    }

    public interface ICashReceiptEventBankDepositLine : ICashReceiptEventLineBase
    {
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
