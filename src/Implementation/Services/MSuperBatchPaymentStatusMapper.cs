/*
 * Builds a batch payment status result from a response, copying each status's id, code and title
 * into one entry per batch, in response order.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperBatchPaymentStatusMapper : IMSuperBatchPaymentMapper
    {
        public IMSuperBatchPaymentGetStatusResult Map(MSuperBatchPaymentStatusResponse model)
        {
            var refreshedBatchPaymentStatusList = model.BatchPaymentStatuses
                .Select(status => new IMSuperFetchFetchBatchPaymentStatusStatusResult
                        {
                            BatchPaymentId = status.Id,
                            StatusCode = status.Status.Code,
                            StatusMessage = status.Status.Title
                        })
                .Cast<IMSuperFetchBatchPaymentStatusResult>().ToList();

            return new MSuperBatchPaymentGetStatusResult
                {
                    RefreshedBatchPaymentStatusList = refreshedBatchPaymentStatusList
                };
        }
    }
}
