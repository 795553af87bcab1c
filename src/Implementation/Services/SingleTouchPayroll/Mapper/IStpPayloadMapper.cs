/*
 * Maps projections into the parts of an STP payload: employer details from company and contact
 * details, one employee's details with tax tables, a list of pay events from pay events, payroll
 * details, categories, registers and tax tables, and the payroll categories.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.API.Projections;
using VALNEVIK.JalviBex.BusinessOperations.StpPayload;
using VALNEVIK.Huxley.API.JalviBex.Projections;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    public interface IStpPayloadMapper
    {
        EmployerDetails MapEmployerDetail(Guid companyFileId, IPaymentSummaryCompanyDetailsProjection companyDtls, IPaymentSummaryCompanyContactDetailsProjection contactDtls);
        /// <summary>
        /// Tax tables are keyed by int, the same dictionary type MapPayEvents takes.
        /// </summary>
        EmployeeDetails MapEmployeeDetail(IEmployeePayrollDetailProjection emplPayDetails, IDictionary<int, ITaxTableProjection> taxTables);
        List<PayEvent> MapPayEvents(
            IList<IEmployeePayEvent> payEvents,
            IList<IEmployeePayrollDetailProjection> employeePayrollDetails,
            IList<IPayrollCategoryProjection> payrollCategoryProjections,
            IList<IEmployeePayrollCategoryRegistersProjection> employeePayrollCategoryRegisters,
            IDictionary<int, ITaxTableProjection> taxTables);
        /// <summary>
        /// Takes categories as an int-keyed dictionary, while MapPayEvents takes them as a list.
        /// </summary>
        PayrollCategories MapCategories(IDictionary<int, IPayrollCategoryProjection> payrollCategoryProjections);
    }
}
