/*
 * Decides qualifying earnings suppression for a payment date in two methods sharing four inputs:
 * pay events, payroll details and categories keyed by int, and the date. The first derives
 * historical qualifying earnings criteria; the second also takes historical qualifying earnings
 * projections and returns a decision per employee id.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll
{
    public interface IQualifyingEarningsSuppressionDecisionBuilder
    {
        HistoricalQualifyingEarningsCriteria BuildHistoricalQualifyingEarningsCriteria(
            IList<IEmployeePayEvent> payEvents,
            IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetails,
            IDictionary<int, IPayrollCategoryProjection> payrollCategories,
            DateTime paymentDate);

        /// <summary>
        /// Returns the dictionary type IPayRunPayloadBuilder.AddQualifyingEarnings accepts as
        /// qualifyingEarningsSuppressionByEmployeeId.
        /// </summary>
        IDictionary<int, QualifyingEarningsSuppression> BuildSuppressQualifyingEarningsByEmployeeId(
                IList<IEmployeePayEvent> payEvents,
                IDictionary<int, IEmployeePayrollDetailProjection> employeePayrollDetails,
                IDictionary<int, IPayrollCategoryProjection> payrollCategories,
                DateTime paymentDate,
                IEnumerable<IHistoricalQualifyingEarningsProjection> historicalQualifyingEarnings);
    }
}
