using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds (or updates) an employee's payroll details line for a payroll category, as the given line type.
    /// </summary>
    public class EmployeePayrollDetailLineUpdatePayrollCategoryBusinessOperation : IBusinessOperation
    {
        public EmployeePayrollDetailLineUpdatePayrollCategoryBusinessOperation(int employeePayrollDetailId, int payrollCategoryId, EmployeePayrollDetailsLineTypes lineType)
        {
            EmployeePayrollDetailId = employeePayrollDetailId;
            PayrollCategoryId = payrollCategoryId;
            LineType = lineType;
        }

        public int EmployeePayrollDetailId { get; }

        public int PayrollCategoryId { get; }

        public EmployeePayrollDetailsLineTypes LineType { get; }
    }
}
