/*
 * Maps an MSuper batch payment status response to the get-status result interface.
 */
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface IMSuperBatchPaymentMapper
    {
        IMSuperBatchPaymentGetStatusResult Map(MSuperBatchPaymentStatusResponse model);
    }
}
