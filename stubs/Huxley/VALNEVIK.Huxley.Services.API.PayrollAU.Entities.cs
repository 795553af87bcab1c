// Stand-in for the platform's payroll service enums (VALNEVIK.Huxley.Services.API.PayrollAU.Entities).
namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    public enum PaymentMethodEmployee
    {
        Cash,
        Cheque,
        EFT,
    }
}
