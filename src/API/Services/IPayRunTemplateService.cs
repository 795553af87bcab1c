/*
 * Builds and recalculates employee payment templates for a pay run from timesheet allocation data.
 * Template building returns an operation tree, while the two recalculation calls return a template
 * directly.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IPayRunTemplateService
    {
	    Tree<IBusinessOperation> GetEmployeePaymentTemplates(Tree<IBusinessOperation> context, IPayRun payRun, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData);

        /// <summary>
        /// Amount and hours recalculation take the same parameters, including the edited financial
        /// line of the template.
        /// </summary>
        IEmployeePaymentTemplate RecalculateAmount(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData, IEmployeePaymentTemplateFinancialLine editedLine);

        IEmployeePaymentTemplate RecalculateHours(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate, IList<ITimesheetEntryCalculationProjection> employeeTimeAllocationData,
        IEmployeePaymentTemplateFinancialLine editedLine);
    }
}
