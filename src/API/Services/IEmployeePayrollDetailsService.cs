using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.API.Services
{
	/// <summary>
	/// Handles management of the <see cref="IEmployeePayrollDetail"/> entity and all it's associated entities.  Most
	/// functions will return a tree of business operations to be executed within the service tree. 
	/// </summary>
	public interface IEmployeePayrollDetailsService
    {    
        /// <summary>
        /// Adds the payroll categories in bulk.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="payrollCategoryIds">The payroll categories.</param>
        /// <param name="employeePayrollDetailId">The employee payroll details identifier.</param>
        Tree<IBusinessOperation> AddPayrollCategories(Tree<IBusinessOperation> context, int employeePayrollDetailId, int[] payrollCategoryIds);
    }
}
