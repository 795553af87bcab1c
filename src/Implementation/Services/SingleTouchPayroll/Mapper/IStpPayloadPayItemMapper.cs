/*
 * Maps one payroll category, with its event lines and register, into a single PayItem.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessOperations.StpPayload;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    public interface IStpPayloadPayItemMapper
    {
        /// <summary>
        /// associatedTaxCategoryIds has the same type
        /// IStpPayloadCategoryMapper.IsPayrollCategoryTaxExempt takes for it.
        /// </summary>
        PayItem MapPayItem(IPayrollCategoryProjection payrollCategory, IEnumerable<IEmployeePaymentEventLineBase> eventLines, IEmployeePayrollCategoryRegistersProjection register, IEnumerable<int> associatedTaxCategoryIds);
    }
}
