/*
 * Declares pay run calls that each take and return a business operation tree. Initialisation and
 * timesheet loading take run parameters, and recording takes employee payment templates.
 */
using VALNEVIK.Huxley.API.DTO;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    public interface IPayRunService
    {
        Tree<IBusinessOperation> InitializePayRun(Tree<IBusinessOperation> context, IPayRunParameters payrollParameters);

        Tree<IBusinessOperation> LoadTimesheets(Tree<IBusinessOperation> context, IPayRunParameters payRunParameters);

        Tree<IBusinessOperation> RecordPayRun(Tree<IBusinessOperation> context, params IEmployeePaymentTemplate[] employeePaymentTemplate);
    }
}
