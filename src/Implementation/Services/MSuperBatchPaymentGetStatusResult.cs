/*
 * Two plain result holders: a list of refreshed batch payment statuses, and one entry per batch
 * holding its id, status code and status message.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public class MSuperBatchPaymentGetStatusResult : IMSuperBatchPaymentGetStatusResult
    {
        public IList<IMSuperFetchBatchPaymentStatusResult> RefreshedBatchPaymentStatusList { get; set; }
    }

    public class IMSuperFetchFetchBatchPaymentStatusStatusResult : IMSuperFetchBatchPaymentStatusResult
    {
        public int BatchPaymentId { get; set; }
        public string StatusMessage { get; set; }
        public int StatusCode { get; set; }
    }
}
