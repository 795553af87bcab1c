/*
 * Contract for the Popeye email service: three calls each take a specific business operation and
 * return an IBusinessOperation.
 */
using VALNEVIK.JalviBex.API;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services.Popeye
{
    public interface IPopeyeEmailService
    {
        IBusinessOperation GetSentEmailsLog(GetSentEmailsLogBusinessOperation businessOperation);
        IBusinessOperation GetOnlineInvoice(GetOnlineInvoiceBusinessOperation businessOperation);
        IBusinessOperation GetPayBillOnlineData(GetPayBillOnlineDataBusinessOperation businessOperation);
        /// <summary>
        /// Unlike the other three calls, this one takes an execution context and a company file
        /// Guid and returns file upload credentials.
        /// </summary>
        IFileUploadCredentialResult GetFileUploadCredential(IExecutionContext executionContext, System.Guid companyFileGuid);
    }
}
