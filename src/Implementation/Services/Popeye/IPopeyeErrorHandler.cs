/*
 * Handles Popeye exceptions, with separate handlers for online invoice and pay bill online data
 * failures.
 */
using System;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.Popeye
{
    public interface IPopeyeErrorHandler
    {
        void HandleException(Exception ex);
        void HandleOnlineInvoiceException(Exception ex);
        void HandlePayBillOnlineDataException(Exception ex);
    }
}
