/*
 * One batch payment's status entry within IMSuperBatchPaymentGetStatusResult: integer id, message
 * and code.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IMSuperFetchBatchPaymentStatusResult
    {
        #region *** Properties ***

        int BatchPaymentId { get; set; }
        string StatusMessage { get; set; }
        int StatusCode { get; set; }

        #endregion
    }
}
