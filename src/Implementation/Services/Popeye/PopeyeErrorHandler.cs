/*
 * Translates exceptions from Popeye SDK calls into outcomes for the email service. The
 * sent-email-log and online-invoice handlers always throw a HuxleyPopeyeServiceException whose
 * code depends on whether the error is a service exception and whether its status is 404. The
 * pay-bill handler never throws and only logs.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using System;
using System.Net;
using System.Net.Http;
using VALNEVIK.Popeye.SDK.Lib;


namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Popeye
{
    public class PopeyeErrorHandler : IPopeyeErrorHandler
    {
        private readonly ILogger _logger;

        public PopeyeErrorHandler(ILogger logger)
        {
            _logger = logger;
        }

        public void HandleException(Exception ex)
        {
            // The message and stack trace, joined by a newline, become the detail text of the
            // thrown exception.
            var messageLog = $"{ex.Message}\n{ex.StackTrace}";

            // A 404 from the service gives the not-found code, any other service status gives the
            // general failure code, and anything else gives the unknown code.
            if (ex is PopeyeServiceException hre)
            {
                if (hre.ResponseStatusCode == HttpStatusCode.NotFound)
                {
                    throw new HuxleyPopeyeServiceException(ExceptionCodes.GetSentEmailLogFailedCannotFindEmail, messageLog);
                }

                throw new HuxleyPopeyeServiceException(ExceptionCodes.GetSentEmailLogFailed, messageLog);

            }

            throw new HuxleyPopeyeServiceException(ExceptionCodes.GetSentEmailLogFailedUnknown, messageLog);
        }

        public void HandleOnlineInvoiceException(Exception ex)
        {
            var messageLog = $"{ex.Message}\n{ex.StackTrace}";

            if (ex is PopeyeServiceException hre)
            {
                if (hre.ResponseStatusCode == HttpStatusCode.NotFound)
                {
                    throw new HuxleyPopeyeServiceException(ExceptionCodes.GetOnlineInvoiceFailedCannotFindInvoice, messageLog);
                }

                throw new HuxleyPopeyeServiceException(ExceptionCodes.GetSentEmailLogFailed, messageLog);
            }

            throw new HuxleyPopeyeServiceException(ExceptionCodes.GetSentEmailLogFailedUnknown, messageLog);
        }

        public void HandlePayBillOnlineDataException(Exception ex)
        {
            if (ex is PopeyeServiceException popeyeException)
            {
                // 404 is a normal "not found" situation for the payBillOnline API,
                // not a failure, so it is not logged.
                if (popeyeException.ResponseStatusCode == HttpStatusCode.NotFound)
                {
                    return;
                }
            }

            // Non-service errors and non-404 service errors are logged at information level with
            // the exception, then swallowed.
            _logger.InformationException("Failed to retrieve pay bill online data (popeye invoice)", ex);
        }
    }
}
