/*
 * Maps an MSuper payment to a batch request and the response back to a result.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessLayer.API.Services;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    public interface IMSuperPaymentMapper
    {
        MSuperBatchPaymentRequest Map(IMSuperPayment payment);
        IMSuperPaymentResult Map(MSuperBatchPaymentResponse model);
        /// <summary>
        /// Builds a registration id to line ids lookup, the type
        /// IMSuperServiceErrorHandler.HandleException accepts last.
        /// </summary>
        IDictionary<int, IList<int>> BuildRegistrationIdToLineIdsLookup(IMSuperPayment payment);
    }
}
