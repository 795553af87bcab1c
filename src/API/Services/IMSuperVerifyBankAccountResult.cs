/*
 * Holds a settable status string and integer code for a verification result.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IMSuperVerifyBankAccountResult
    {
        string VerifyBankAccountStatus { get; set; }
        int VerifyBankAccountCode { get; set; }
    }
}
