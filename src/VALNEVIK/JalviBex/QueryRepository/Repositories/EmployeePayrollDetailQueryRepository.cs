/*
 * Tells whether any employee's payroll details use the given account, in the execution context's
 * company file.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class EmployeePayrollDetailQueryRepository
    {
        public bool HasAccountLinkedEmployeePayrollDetail(IExecutionContext executionContext, int accountId)
        {
            // Only WagesExpenseAccountId is compared. No other field of the payroll details
            // counts.
            return executionContext.CompanyFile.Query<IEmployeePayrollDetailProjection>().Any(a => a.WagesExpenseAccountId == accountId);
        }
    }
}
