using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Projections;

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

        /// <summary>
        /// The categories a final pay pays by default, by how the ATO reports unused leave paid on
        /// termination: for a genuine redundancy, lump sum A (type R) and the tax-free lump sum D;
        /// for ill health (invalidity), lump sum A (type R); for any other reason, unused leave
        /// (paid leave type U).
        /// </summary>
        public static IList<IPayrollCategoryProjection> GetDefaultFinalPayPayrollCategories(IList<IPayrollCategoryProjection> payrollCategories, TerminationReason terminationReason)
        {
            STPCategory[] stpCategories;
            switch (terminationReason)
            {
                case TerminationReason.Redundancy:
                    stpCategories = new[] { STPCategory.LUMP_SUM_A_R, STPCategory.LUMP_SUM_D };
                    break;
                case TerminationReason.IllHealth:
                    stpCategories = new[] { STPCategory.LUMP_SUM_A_R };
                    break;
                default:
                    stpCategories = new[] { STPCategory.PAID_LEAVE_U };
                    break;
            }

            return payrollCategories.Where(c => stpCategories.Contains(c.Stp2Category)).ToList();
        }

        /// <summary>The payroll details of the employee with the given card id; a missing one throws.</summary>
        public static IEmployeePayrollDetailProjection GetEmployeePayrollDetailsByEmployeeId(IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetailsByEmployeeId, int employeeId)
        {
            return employeePayrollDetailsByEmployeeId[employeeId];
        }

        /// <summary>The payroll category with the given id; a missing one throws.</summary>
        public static IPayrollCategoryProjection GetPayrollCategoryById(IDictionary<int, IPayrollCategoryProjection> payrollCategories, int payrollCategoryId)
        {
            return payrollCategories[payrollCategoryId];
        }

        /// <summary>The tax table with the given id; none for no id or an unknown one.</summary>
        public static ITaxTableProjection GetTaxTableById(IList<ITaxTableProjection> taxTables, int? taxTableId)
        {
            return taxTables.FirstOrDefault(t => t.Id == taxTableId);
        }
    }
}
