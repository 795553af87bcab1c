/*
 * Answers whether any payroll category in the company file refers to an account. It scans the
 * payroll category projections reached through the execution context.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.QueryRepository.Repositories
{
    public class PayrollCategoryQueryRepository
    {
        /// <summary>
        /// Whether a payroll category posts to the account.
        /// </summary>
        public bool HasLinkedPayrollCategory(IExecutionContext executionContext, int accountId)
        {
            // A category matches when the account is its own account or its expense account.
            return executionContext.CompanyFile.Query<IPayrollCategoryProjection>()
                .Any(a => a.AccountId == accountId || a.ExpenseAccountId == accountId);
        }
    }
}
