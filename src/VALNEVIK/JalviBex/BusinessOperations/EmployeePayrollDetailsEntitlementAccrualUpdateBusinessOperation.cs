using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds hours to an employee's accrual of an entitlement in a payroll year (its carry-over).
    /// </summary>
    public class EmployeePayrollDetailsEntitlementAccrualUpdateBusinessOperation : IBusinessOperation
    {
        public EmployeePayrollDetailsEntitlementAccrualUpdateBusinessOperation(int employeePayrollDetailsId, int entitlementPayrollCategoryId, int payrollYear, decimal amount)
        {
            EmployeePayrollDetailsId = employeePayrollDetailsId;
            EntitlementPayrollCategoryId = entitlementPayrollCategoryId;
            PayrollYear = payrollYear;
            Amount = amount;
        }

        public int EmployeePayrollDetailsId { get; }

        public int EntitlementPayrollCategoryId { get; }

        public int PayrollYear { get; }

        public decimal Amount { get; }
    }
}
