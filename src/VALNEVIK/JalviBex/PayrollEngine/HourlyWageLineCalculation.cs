using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// The hourly rate an hourly wages payroll category pays an employee.
    /// </summary>
    public class HourlyWageLineCalculation
    {
        private readonly IPayrollCategoryProjection _payrollCategory;
        private readonly IEmployeePayrollDetailProjection _employeePayrollDetails;

        public HourlyWageLineCalculation(IPayrollCategoryProjection payrollCategory, IEmployeePayrollDetailProjection employeePayrollDetails)
        {
            _payrollCategory = payrollCategory;
            _employeePayrollDetails = employeePayrollDetails;
        }

        /// <summary>
        /// A fixed-rate category's own rate; otherwise the category's multiplier of the employee's
        /// regular rate: the hourly rate of an employee paid by the hour, else the annual salary
        /// shared over the pays of a year and the hours of a pay period.
        /// </summary>
        public decimal? CalculateRate()
        {
            if (_payrollCategory.PayRate == HourlyWagesPayRate.FixedRate)
            {
                return _payrollCategory.FixedHourlyPayRate;
            }

            return _payrollCategory.PayRateMultiplier * GetRegularHourlyRate();
        }

        private decimal GetRegularHourlyRate()
        {
            if (_employeePayrollDetails.PayBasis == EmployeePayBasis.Hourly)
            {
                return _employeePayrollDetails.HourlyRate;
            }

            if (_employeePayrollDetails.WeeklyPayPeriodHours == decimal.Zero)
            {
                return decimal.Zero;
            }

            return _employeePayrollDetails.AnnualSalary
                   / Huxley.Utilities.PayrollUtility.NumberOfPaysPerYear((int)_employeePayrollDetails.PayFrequency)
                   / _employeePayrollDetails.WeeklyPayPeriodHours;
        }
    }
}
