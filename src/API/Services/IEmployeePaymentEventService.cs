using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.Core;
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
    /// <summary>
    /// Records the pays of a pay run: the pay events, their journals and the payroll registers.
    /// </summary>
    public interface IEmployeePaymentEventService : IBaseTransferEventService<ISAPIEmployeePaymentEvent>
    {
        /// <summary>
        /// Records the pays and remembers the run's pay frequency and employee choice as the filter's defaults.
        /// </summary>
        Tree<IBusinessOperation> ProcessEmployeePayments(Tree<IBusinessOperation> context, IEnumerable<ISAPIEmployeePaymentEvent> employeePaymentEvents,
            EmployeePaymentFrequency paymentFrequency, bool multipleEmployees);

        /// <summary>
        /// The pay of an employee's payment template in a pay run, its net amount split across the employee's bank accounts.
        /// </summary>
        ISAPIEmployeePaymentEvent GetNewItem(Tree<IBusinessOperation> context, IPayRun payRun, IEmployeePaymentTemplate employeePaymentTemplate);

        /// <summary>
        /// The journal a pay would post, without posting it.
        /// </summary>
        IJournalTransaction GetJournalTransaction(Tree<IBusinessOperation> context, ISAPIEmployeePaymentEvent accountingEvent);
    }
}
