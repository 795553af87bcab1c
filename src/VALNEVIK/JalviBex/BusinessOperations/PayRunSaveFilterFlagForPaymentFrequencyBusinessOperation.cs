using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Remembers the pay frequency of the last pay run as the filter's default.
    /// </summary>
    public class PayRunSaveFilterFlagForPaymentFrequencyBusinessOperation : IBusinessOperation
    {
        public PayRunSaveFilterFlagForPaymentFrequencyBusinessOperation(EmployeePaymentFrequency paymentFrequency)
        {
            PaymentFrequency = paymentFrequency;
        }

        public EmployeePaymentFrequency PaymentFrequency { get; }
    }
}
