using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.OnlinePayments;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.ApplicationServices.Container.API;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// The outcome of a payment-information check: its status, where information was found, and an error message.
    /// </summary>
    public class PaymentValidationResultBusinessOperation : IBusinessOperation
    {
        public PaymentValidationResultBusinessOperation(PaymentIdentificationStatus status, List<IPaymentIdentificationReason> reasons, string message = null)
        {
            Status = status;
            Reasons = reasons;
            Message = message;
        }

        public PaymentIdentificationStatus Status { get; }

        public List<IPaymentIdentificationReason> Reasons { get; }

        public string Message { get; }
    }
}
