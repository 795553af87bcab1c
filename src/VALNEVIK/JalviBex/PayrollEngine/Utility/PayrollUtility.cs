namespace VALNEVIK.JalviBex.PayrollEngine.Utility
{
    public static class PayrollUtility
    {
        /// <summary>The periods a payroll category limit can apply to.</summary>
        public enum StandardTimePeriods
        {
            PayPeriod,
            Month,
            Quarter,
            Year,
        }

        /// <summary>One key for an employee's payroll details and a payroll category: the details id in the high 32 bits.</summary>
        public static ulong CreateEmployeePaymentHistoryKey(int employeePayrollDetailsId, int payrollCategoryId)
        {
            return ((ulong)(uint)employeePayrollDetailsId << 32) | (uint)payrollCategoryId;
        }
    }
}
