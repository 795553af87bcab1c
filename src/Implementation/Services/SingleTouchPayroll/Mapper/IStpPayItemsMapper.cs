/*
 * Builds pay items from payroll categories, employee category registers and payment event lines,
 * grouped under string keys.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.BusinessOperations.StpPayload;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    public interface IStpPayItemsMapper
    {
        /// <summary>
        /// Each key maps to a list, so one key can hold several pay items.
        /// </summary>
        IDictionary<string, IList<PayItem>> MapPayItems(
            IList<IPayrollCategoryProjection> payrollCategories,
            IList<IEmployeePayrollCategoryRegistersProjection> registers,
            IList<IEmployeePaymentEventLineBase> eventLines);
    }
}
