using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Marks the super liability of an employee payment line paid or unpaid.
    /// </summary>
    public class EmployeePaymentEventLiabilityUpdateBusinessOperation : IBusinessOperation
    {
        public EmployeePaymentEventLiabilityUpdateBusinessOperation(int employeePaymentEventLineId, bool isLiabilityPaid)
        {
            EmployeePaymentEventLineId = employeePaymentEventLineId;
            IsLiabilityPaid = isLiabilityPaid;
        }

        public int EmployeePaymentEventLineId { get; }

        public bool IsLiabilityPaid { get; }
    }
}
