using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.PayrollEngine
{
    /// <summary>
    /// The hours an entitlement payroll category (leave) accrues in a pay.
    /// </summary>
    public class Entitlement : PayrollCategoryCalculation
    {
        public Entitlement(IPayRun payRun,
                           IPayrollSettingsProjection payrollSettings,
                           IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetailsByEmployeeId,
                           IDictionary<int, IPayrollCategoryProjection> payrollCategories,
                           IDictionary<ulong, IEmployeePayrollCategoryRegistersProjection> employeeHistory)
            : base(payRun, payrollSettings, employeePayrollDetailsByEmployeeId, payrollCategories, employeeHistory)
        {
        }

        /// <summary>
        /// Fixed hours per pay period times the run's periods, or a percentage of the template's
        /// hours in the category's associated categories (<see cref="PayrollCategoryCalculation.GetBasisHours"/>),
        /// rounded to three places.
        /// </summary>
        public decimal CalculateHours(IEmployeePaymentTemplate employeePaymentTemplate, int entitlementPayrollCategoryId)
        {
            var payrollCategory = PayrollCategories[entitlementPayrollCategoryId];

            if (payrollCategory.CalculationBasis.GetValueOrDefault() == FixedAmountPerPayPeriod)
            {
                return Math.Round(payrollCategory.CalculationAmount.GetValueOrDefault() * GetNumberOfPayPeriods(PayRun), 3, MidpointRounding.AwayFromZero);
            }

            var hours = GetBasisHours(employeePaymentTemplate,
                                      payrollCategory.AssociatedCalculationPayrollCategoryIds,
                                      EmployeePayrollDetailsByEmployeeId[employeePaymentTemplate.EmployeeId],
                                      PayRun);
            return Math.Round(hours * payrollCategory.CalculationPercentage.GetValueOrDefault() / 100m, 3, MidpointRounding.AwayFromZero);
        }
    }
}
