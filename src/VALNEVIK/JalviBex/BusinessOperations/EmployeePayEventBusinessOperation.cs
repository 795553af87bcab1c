using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Records the pay event (STP pay run record) of an employee payment.
    /// </summary>
    public class EmployeePayEventBusinessOperation : IBusinessOperation
    {
        public EmployeePayEventBusinessOperation(IEmployeePayEvent employeePayEvent)
        {
            EmployeePayEvent = employeePayEvent;
        }

        public IEmployeePayEvent EmployeePayEvent { get; }
    }
}
