using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// An employee's payroll details picked for a pay run.
    /// </summary>
    public class EmployeePayrollDetailOperation : IBusinessOperation
    {
        public EmployeePayrollDetailOperation(IEmployeePayrollDetailProjection employeePayrollDetail)
        {
            EmployeePayrollDetail = employeePayrollDetail;
        }

        public IEmployeePayrollDetailProjection EmployeePayrollDetail { get; }
    }
}
