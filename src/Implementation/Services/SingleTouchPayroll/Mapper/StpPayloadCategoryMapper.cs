/*
 * Decides tax exemption for payroll categories from the IDs linked to the payroll's tax category;
 * GetAssociatedTaxPayrollCategoryIds supplies those IDs and IsPayrollCategoryTaxExempt consumes
 * them.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    using System.Collections.Generic;
    using System.Linq;
    using Huxley.API.Entities.PayrollAU;
    using Huxley.API.Projections;
    using VALNEVIK.JalviBex.BusinessLayer.Interfaces.Services.Payroll.SingleTouchPayroll.Mapper;

    public class StpPayloadCategoryMapper : IStpPayloadCategoryMapper
    {
        /// <summary>
        /// Earnings and deductions are exempt when the tax category does not list them, and
        /// superannuation deductions always are. For example, with linked IDs [3, 5], earnings
        /// category 7 is exempt and earnings category 3 is not. No other type is ever exempt.
        /// </summary>
        public bool IsPayrollCategoryTaxExempt(int payrollCategoryId, PayrollCategoryType payrollCategoryType, IEnumerable<int> associatedTaxCategoryIds)
        {
            return (payrollCategoryType == PayrollCategoryType.Earnings && !associatedTaxCategoryIds.Contains(payrollCategoryId))
                   || (payrollCategoryType == PayrollCategoryType.Deduction && !associatedTaxCategoryIds.Contains(payrollCategoryId))
                   || (payrollCategoryType == PayrollCategoryType.SuperannuationDeduction);
        }

        /// <summary>
        /// Only the first Tax category counts. With no Tax category the empty list leaves every
        /// earnings and deduction category exempt.
        /// </summary>
        public IList<int> GetAssociatedTaxPayrollCategoryIds(IList<IPayrollCategoryProjection> payrollCategoryProjections)
        {
            foreach (var payrollCategoryProjection in payrollCategoryProjections)
            {
                if (payrollCategoryProjection.Type == PayrollCategoryType.Tax)
                {
                    return payrollCategoryProjection.AssociatedCalculationPayrollCategoryIds;
                }
            }

            return new List<int>();
        }
    }
}
