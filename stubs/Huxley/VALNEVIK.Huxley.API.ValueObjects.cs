// Stand-in for the platform's value objects (VALNEVIK.Huxley.API.ValueObjects).
namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>The details of a bank account: its name, numbers, bank and statement text.</summary>
    public interface IBankingDetails
    {
        string AccountName { get; set; }
        string AccountNumber { get; set; }
        string BankName { get; set; }
        string BankNumber { get; set; }
        string ABAAccountNumber { get; set; }
        string FinancialInstitutionName { get; set; }
        string Detail1 { get; set; }
        string Detail2 { get; set; }
        string Detail3 { get; set; }
    }

    /// <summary>How a receipt was paid.</summary>
    public interface IPaymentDetails
    {
        int PaymentMethodId { get; set; }
        string Notes { get; set; }
    }

    public interface ICardPaymentDetails : IPaymentDetails
    {
        string CardNumber { get; set; }
        string CardName { get; set; }
        string AuthorisationCode { get; set; }
    }

    public interface IBankPaymentDetails : IPaymentDetails
    {
        string BankNumber { get; set; }
        string AccountNumber { get; set; }
        string ChequeNumber { get; set; }
        string AccountName { get; set; }
    }
}
