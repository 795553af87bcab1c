using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Adds activity (an amount, or hours for an entitlement) to an employee's register of a payroll category for a period (0-based) of a financial year.
    /// </summary>
    public class EmployeePayrollCategoryRegisterUpdateActivityBusinessOperation : IBusinessOperation
    {
        public EmployeePayrollCategoryRegisterUpdateActivityBusinessOperation(int employeePayrollDetailsId, int payrollCategoryId, PayrollCategoryType payrollCategoryType, int financialYear, int period, decimal activity)
        {
            EmployeePayrollDetailsId = employeePayrollDetailsId;
            PayrollCategoryId = payrollCategoryId;
            PayrollCategoryType = payrollCategoryType;
            FinancialYear = financialYear;
            Period = period;
            Activity = activity;
        }

        public int EmployeePayrollDetailsId { get; }

        public int PayrollCategoryId { get; }

        public PayrollCategoryType PayrollCategoryType { get; }

        public int FinancialYear { get; }

        public int Period { get; }

        public decimal Activity { get; }
    }
}
