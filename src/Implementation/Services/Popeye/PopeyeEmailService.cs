/*
 * Wraps Popeye SDK client calls for four lookups: the sent-email log for a company file and date
 * range, an online invoice's private URL, pay-bill-online display data for a document, and
 * file-upload credentials. Each call builds a new client from the API developer key and URL in the
 * operation's or context's configuration, copies the response onto a dynamically created result
 * object, and passes any exception to the error handler. With PopeyeErrorHandler, the email-log,
 * invoice and credential paths rethrow failures as service exceptions, while the pay-bill path
 * only logs and returns the unfilled result.
 */
using VALNEVIK.JalviBex.API.Command.Services;
using VALNEVIK.Popeye.SDK.Services.Models;
using VALNEVIK.JalviBex.BusinessLayer.API.Services.Popeye;
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.JalviBex.Dynamic;
using System;
using VALNEVIK.Huxley.API.Context;
using VALNEVIK.Popeye.SDK;
using VALNEVIK.Popeye.SDK.Contracts;
using VALNEVIK.Popeye.SDK.Lib;
using VALNEVIK.Popeye.SDK.Services;
using VALNEVIK.JalviBex.API;
using VALNEVIK.JalviBex.API.Container.Services;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.ApplicationServices.Notification;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Popeye
{
    public class PopeyeEmailService : IPopeyeEmailService
    {
        private readonly IPopeyeErrorHandler _errorHandler;
        /// <summary>
        /// Maps an API developer key and base URL to a client; the second constructor lets a
        /// different client source be supplied.
        /// </summary>
        private readonly Func<string, string, IPopeyeClient> _popeyeClientFactory;

        /// <summary>
        /// Default wiring: real SDK clients and a PopeyeErrorHandler.
        /// </summary>
        public PopeyeEmailService()
        {
            _popeyeClientFactory = CreatePopeyeClientFactory;
            _errorHandler = new PopeyeErrorHandler(LogManager.GetCurrentClassLogger());
        }

        public PopeyeEmailService(Func<string, string, IPopeyeClient> popeyeClientFactory, IPopeyeErrorHandler errorHandler)
        {
            _popeyeClientFactory = popeyeClientFactory;
            _errorHandler = errorHandler;
        }
        public IBusinessOperation GetSentEmailsLog(GetSentEmailsLogBusinessOperation businessOperation)
        {
            // The client is created outside the try, so a failure in the factory bypasses the
            // error handler and reaches the caller unchanged.
            var popeyeClient = _popeyeClientFactory(businessOperation.Configuration.PopeyeApiDeveloperKey, businessOperation.Configuration.PopeyeApiUrl);

            var emailLogResult = JalviBexDynamicType<ISentEmailLogContainerResult>.NewInstance();

            try
            {
                var popeyeLogResponse = popeyeClient.GetListOfSentEmails(businessOperation.CompanyFileGuid,
                    businessOperation.SentEmailLogContainer.FromUtcDateTime,
                    businessOperation.SentEmailLogContainer.ToUtcDateTime);

                // Details are mapped into projections; if the call or the mapping throws,
                // PopeyeErrorHandler rethrows, so the return below runs only on success.
                emailLogResult.SentEmailLogProjections = new PopeyeSentEmailLogResponseMapper().Map(popeyeLogResponse.Details);
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex);
            }

            return new GetEmailLogViaPopeyeBusinessOperation(emailLogResult);
        }

        public IBusinessOperation GetOnlineInvoice(GetOnlineInvoiceBusinessOperation businessOperation)
        {
            var invoiceResult = JalviBexDynamicType<IOnlineInvoiceContainerResult>.NewInstance();
            try
            {
                var popeyeClient = _popeyeClientFactory(businessOperation.Configuration.PopeyeApiDeveloperKey, businessOperation.Configuration.PopeyeApiUrl);

                // Only the private URL is taken from the response.
                var popeyeResponse = popeyeClient.GetOnlineInvoice(businessOperation.CompanyFileGuid, businessOperation.OnlineInvoiceContainer.InvoiceGuid.ToString());

                invoiceResult.PrivateUrl = popeyeResponse.PrivateUrl;
            }
            catch (Exception ex)
            {
                _errorHandler.HandleOnlineInvoiceException(ex);
            }

            return new GetOnlineInvoiceViaPopeyeResultBusinessOperation(invoiceResult);
        }

        public IBusinessOperation GetPayBillOnlineData(GetPayBillOnlineDataBusinessOperation businessOperation)
        {
            var payBillOnlineDataResult = JalviBexDynamicType<IPayBillOnlineDataContainerResult>.NewInstance();
            try
            {
                var popeyeClient = _popeyeClientFactory(businessOperation.Configuration.PopeyeApiDeveloperKey, businessOperation.Configuration.PopeyeApiUrl);

                var documentId = businessOperation.PayBillOnlineDataContainer.DocumentId;
                // Only the document id is sent; unlike the other calls, no company file is passed.
                var popeyeResponse = popeyeClient.GetPayBillOnlineData(documentId);

                payBillOnlineDataResult.Label = popeyeResponse.Label;
                payBillOnlineDataResult.Url = popeyeResponse.Url;
                payBillOnlineDataResult.MessageTitle = popeyeResponse.MessageTitle;
                payBillOnlineDataResult.MessageContent = popeyeResponse.MessageContent;
            }
            catch (Exception ex)
            {
                // A 404 or any other failure leaves the result's fields unset and the method still
                // returns it, so callers must cope with empty data.
                _errorHandler.HandlePayBillOnlineDataException(ex);
            }

            return new GetPayBillOnlineDataViaPopeyeResultBusinessOperation(payBillOnlineDataResult);
        }

        public IFileUploadCredentialResult GetFileUploadCredential(IExecutionContext executionContext, Guid companyFileGuid)
        {
            var result = JalviBexDynamicType<IFileUploadCredentialResult>.NewInstance();

            try
            {
                var popeyeSdk = _popeyeClientFactory(executionContext.Configuration.PopeyeApiDeveloperKey, executionContext.Configuration.PopeyeApiUrl);
                // Blocks on the asynchronous call; a failure of the task reaches the catch wrapped
                // in an AggregateException.
                var uploadCredentialData = popeyeSdk.GetUploadCredentialAsync(companyFileGuid.ToString()).Result;
                result.AccessKeyId = uploadCredentialData.AccessKeyId;
                result.SecretAccessKey = uploadCredentialData.SecretAccessKey;
                result.SessionToken = uploadCredentialData.SessionToken;
                result.Region = uploadCredentialData.Region;
                result.Bucket = uploadCredentialData.Bucket;
                result.Path = uploadCredentialData.Path;
                result.Expires = uploadCredentialData.Expires;
                result.UploadPassword = uploadCredentialData.UploadPassword;
            }
            catch (Exception ex)
            {
                _errorHandler.HandleException(ex);
            }

            // Returns the credential object directly rather than wrapping it in a business
            // operation.
            return result;
        }

        private static IPopeyeClient CreatePopeyeClientFactory(string apiDeveloperKey, string apiBaseUrl)
        {
            return new PopeyeClient(new PopeyeConfiguration(apiDeveloperKey, apiBaseUrl));
        }
    }
}
