// Stand-in for the platform's payroll service enums and entities (VALNEVIK.Huxley.Services.API.PayrollAU.Entities).
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    public enum PaymentMethodEmployee
    {
        Cash,
        Cheque,
        EFT,
    }

    public interface ISAPISuperannuationFund : ISuperannuationFund
    {
    }

    public interface ISAPIEmployeePaymentEvent : IEmployeePaymentEvent
    {
        int? CardId { get; set; }
        decimal? Amount { get; set; }
    }
}
