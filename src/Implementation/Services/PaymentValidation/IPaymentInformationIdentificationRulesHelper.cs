/*
 * Runs identification rules over an input string and returns a list of payment information
 * results.
 */
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.PaymentValidation
{
    public interface IPaymentInformationIdentificationRulesHelper
    {
        List<PaymentInformationIdentificationResult> IdentifyPaymentInformation(string input);
    }
}
