/*
 * Finds payroll categories associated with tax categories and decides whether a given category is
 * tax exempt.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    public interface IStpPayloadCategoryMapper
    {
        /// <summary>
        /// associatedTaxCategoryIds takes ids like those GetAssociatedTaxPayrollCategoryIds
        /// returns.
        /// </summary>
        bool IsPayrollCategoryTaxExempt(int payrollCategoryId, PayrollCategoryType payrollCategoryType, IEnumerable<int> associatedTaxCategoryIds);
        IList<int> GetAssociatedTaxPayrollCategoryIds(IList<IPayrollCategoryProjection> payrollCategoryProjections);
    }
}
