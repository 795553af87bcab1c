/*
 * Handles a payment validation request operation and returns a business operation as the result.
 */
using VALNEVIK.JalviBex.BusinessOperations;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IPaymentValidationService
    {
        IBusinessOperation ProcessRequest(PaymentValidationRequestBusinessOperation businessOperation);
    }
}
