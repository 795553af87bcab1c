using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// An employee's calculated payment template of a pay run.
    /// </summary>
    public class PayRunEmployeeTemplateOperation : IBusinessOperation
    {
        public PayRunEmployeeTemplateOperation(IEmployeePaymentTemplate employeePaymentTemplate)
        {
            EmployeePaymentTemplate = employeePaymentTemplate;
        }

        public IEmployeePaymentTemplate EmployeePaymentTemplate { get; }
    }
}
