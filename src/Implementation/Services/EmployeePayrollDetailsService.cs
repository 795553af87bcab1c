/*
 * Turns a set of payroll category ids into detail-line operations on an employee's payroll
 * details. AddPayrollCategories reads the categories from the tree's context and maps each one to
 * a line type by its type, wage type and calculation basis. It then adds one update operation per
 * id as a child of the tree it returns.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services
{
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.JalviBex.BusinessLayer.API.Services;
    using VALNEVIK.JalviBex.API.Entities;
    using Tree = VALNEVIK.Huxley.Utilities.Core.Tree<VALNEVIK.Huxley.API.Operations.IBusinessOperation>;
    using System;
    using VALNEVIK.JalviBex.BusinessOperations;
    using VALNEVIK.JalviBex.QueryRepository.Utilities;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Enums.Payroll;
    using VALNEVIK.Huxley.API.Projections;
    using VALNEVIK.Huxley.API.Enums;

    public class EmployeePayrollDetailsService : BusinessObjectService<IEmployeePayrollDetails>, IEmployeePayrollDetailsService
    {
        public Tree AddPayrollCategories(Tree context, int employeePayrollDetailId, int[] payrollCategoryIds)
        {
            // The categories come from the same tree that receives the new operations, and they
            // are indexed by category id below.
            var payrollCategories = context.GetPayrollCategories();

            // One child operation is added per id, in array order; a repeated id adds a second
            // operation, and an empty array leaves the tree unchanged.
            foreach (var id in payrollCategoryIds)
            {
                var payrollCategory = payrollCategories[id];
                var lineType = this.GetEmployeePayrollDetailsLineType(payrollCategory);
                context.AddChild(new EmployeePayrollDetailLineUpdatePayrollCategoryBusinessOperation(employeePayrollDetailId, id, lineType));
            }

            // The same tree instance that was passed in is returned, now holding the added
            // children.
            return context;
        }

        /// <summary>
        /// Picks the line type from the category type. For Superannuation, Tax, Reimbursement,
        /// Allowance and Bonus, a CalculationBasis of zero selects the first alternative and any
        /// other value selects the second: a Tax category with basis 0 gives
        /// LabourOnCostsTaxableRate, and with basis 2 gives LabourOnCostsTaxableValue.
        /// </summary>
        private EmployeePayrollDetailsLineTypes GetEmployeePayrollDetailsLineType(IPayrollCategoryProjection payrollCategory)
        {
            switch (payrollCategory.Type)
            {
                case PayrollCategoryType.Wage:
                    // Only Ordinary and ExpenseAssignment wages have a line type; any other wage
                    // type breaks out of the switch and reaches the exception below.
                    switch (payrollCategory.WageType)
                    {
                        case WagePayrollCategoryType.Ordinary:
                            return EmployeePayrollDetailsLineTypes.LabourAU;
                        case WagePayrollCategoryType.ExpenseAssignment:
                            return EmployeePayrollDetailsLineTypes.WagesAndOnCostExpenseAssignment;
                    }

                    break;

                case PayrollCategoryType.Superannuation:
                    return payrollCategory.CalculationBasis == 0
                        ? EmployeePayrollDetailsLineTypes.LabourOnCostsFBTBusinessKM
                        : EmployeePayrollDetailsLineTypes.LabourOnCostsMIAS;

                case PayrollCategoryType.Tax:
                    return payrollCategory.CalculationBasis == 0
                        ? EmployeePayrollDetailsLineTypes.LabourOnCostsTaxableRate
                        : EmployeePayrollDetailsLineTypes.LabourOnCostsTaxableValue;

                case PayrollCategoryType.Expense:
                    return EmployeePayrollDetailsLineTypes.ExpenseAssignment;

                case PayrollCategoryType.Deduction:
                    return EmployeePayrollDetailsLineTypes.DirectDeductions;

                case PayrollCategoryType.Reimbursement:
                    return payrollCategory.CalculationBasis == 0
                        ? EmployeePayrollDetailsLineTypes.DirectEntitlementsReimbursementsAllowancesFlatValue
                        : EmployeePayrollDetailsLineTypes.DirectEntitlementsReimbursementsAllowancesHourlyRate;

                case PayrollCategoryType.Allowance:
                    return payrollCategory.CalculationBasis == 0
                        ? EmployeePayrollDetailsLineTypes.DirectAllowancesFlatValue
                        : EmployeePayrollDetailsLineTypes.DirectAllowancesHourlyRate;

                case PayrollCategoryType.Bonus:
                    return payrollCategory.CalculationBasis == 0
                        ? EmployeePayrollDetailsLineTypes.DirectEntitlementsLeaveLoadingFixedRate
                        : EmployeePayrollDetailsLineTypes.DirectEntitlementsLeaveLoadingRateAndTime;
            }

            // Reached for a category type not listed above or for an unmatched wage type, so a new
            // type must be mapped here before AddPayrollCategories can accept it.
            throw new ArgumentOutOfRangeException("payrollCategoryType");
        }
    }
}
