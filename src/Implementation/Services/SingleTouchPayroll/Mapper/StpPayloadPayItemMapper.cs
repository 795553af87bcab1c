/*
 * Builds one STP PayItem for a single payroll category from the pay event's lines and the
 * employee's year-to-date register. MapPayItem finds the category's event line through
 * IsPaymentEventLine, takes the current amount from that line and the year-to-date total from the
 * register's monthly amounts. It then asks the category mapper whether to flag the item as tax
 * exempt. IsPaymentEventLine works out which category a line belongs to by testing its line
 * interfaces in a fixed order.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Projections;
    using VALNEVIK.JalviBex.BusinessLayer.Interfaces.Services.Payroll.SingleTouchPayroll.Mapper;
    using VALNEVIK.JalviBex.BusinessOperations.StpPayload;

    public class StpPayloadPayItemMapper : IStpPayloadPayItemMapper
    {
        private readonly IStpPayloadCategoryMapper _stpPayloadCategoryMapper;

        public StpPayloadPayItemMapper(IStpPayloadCategoryMapper stpPayloadCategoryMapper)
        {
            _stpPayloadCategoryMapper = stpPayloadCategoryMapper;
        }

        public PayItem MapPayItem(IPayrollCategoryProjection payrollCategory, IEnumerable<IEmployeePaymentEventLineBase> eventLines, IEmployeePayrollCategoryRegistersProjection register, IEnumerable<int> associatedTaxCategoryIds)
        {
            // SingleOrDefault throws if two lines match the category. The cast throws if the
            // matching line is not a financial line, while a null result passes through as null.
            var financialPayrollCategory = (IEmployeePaymentEventFinancialLine)eventLines.SingleOrDefault(line => this.IsPaymentEventLine(line, payrollCategory.Id));

            // Amount is 0 when the event has no line for the category, so a category with only
            // earlier months still yields an item. YtdAmount sums every monthly register and gives
            // 0 when there are none; for example, months of 100 and 250 give 350.
            var payItem = new PayItem
            {
                Name = payrollCategory.Description,
                StpCategory = payrollCategory.StpCategory.ToString(),
                Stp2Category = payrollCategory.Stp2Category.ToString(),
                BackFillYear = payrollCategory.BackFillYear,
                Amount = financialPayrollCategory == null ? 0.0m : financialPayrollCategory.Amount.Value,
                YtdAmount = register.Registers.Sum(month => month.Amount),
            };

            // The flag is only ever set to true here; otherwise it keeps PayItem's default.
            if (_stpPayloadCategoryMapper.IsPayrollCategoryTaxExempt(payrollCategory.Id, payrollCategory.Type, associatedTaxCategoryIds))
                payItem.IsTaxExempt = true;

            return payItem;
        }

        /// <summary>
        /// Each line kind holds its category ID in a differently named property, so the line is
        /// tested against each interface in turn and the first match decides. A line that
        /// implements several of these interfaces is judged by the earliest one. A line of none of
        /// the listed kinds gives false.
        /// </summary>
        public bool IsPaymentEventLine(IEmployeePaymentEventLineBase line, int categoryId)
        {
            IEmployeePaymentEventDeductionLine deductionLine = line as IEmployeePaymentEventDeductionLine;
            if (deductionLine != null)
            {
                return deductionLine.DeductionPayrollCategoryId == categoryId;
            }

            IEmployeePaymentEventExpenseLine expenseLine = line as IEmployeePaymentEventExpenseLine;
            if (expenseLine != null)
            {
                return expenseLine.ExpensePayrollCategoryId == categoryId;
            }

            IEmployeePaymentEventHourlyWagesLine hourlyWagesLine = line as IEmployeePaymentEventHourlyWagesLine;
            if (hourlyWagesLine != null)
            {
                return hourlyWagesLine.HourlyWagesPayrollCategoryId == categoryId;
            }

            // This check sits after the deduction, expense and hourly-wage checks and before the
            // generic IEmployeePaymentEventLine check. A line of this kind that none of those
            // three matched is therefore rejected instead of being compared by PayrollCategoryId.
            if (line is IEmployeePaymentEventFinancialAndHourlyLine)
            {
                //Already handled above
                return false;
            }

            IEmployeePaymentEventLine employeePaymentEventLine = line as IEmployeePaymentEventLine;
            if (employeePaymentEventLine != null)
            {
                return employeePaymentEventLine.PayrollCategoryId == categoryId;
            }

            IEmployeePaymentEventSuperannuationDeductionAfterTaxLine employeePaymentEventSuperannuationDeductionAfterTaxLine = line as IEmployeePaymentEventSuperannuationDeductionAfterTaxLine;
            if (employeePaymentEventSuperannuationDeductionAfterTaxLine != null)
            {
                return employeePaymentEventSuperannuationDeductionAfterTaxLine.SuperannuationDeductionAfterTaxPayrollCategoryId == categoryId;
            }

            IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine employeePaymentEventSuperannuationDeductionBeforeTaxLine = line as IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine;
            if (employeePaymentEventSuperannuationDeductionBeforeTaxLine != null)
            {
                return employeePaymentEventSuperannuationDeductionBeforeTaxLine.SuperannuationDeductionBeforeTaxPayrollCategoryId == categoryId;
            }

            IEmployeePaymentEventSuperannuationExpenseLine employeePaymentEventSuperannuationExpenseLine = line as IEmployeePaymentEventSuperannuationExpenseLine;
            if (employeePaymentEventSuperannuationExpenseLine != null)
            {
                return employeePaymentEventSuperannuationExpenseLine.SuperannuationExpensePayrollCategoryId == categoryId;
            }

            IEmployeePaymentEventTaxLine employeePaymentEventTaxLine = line as IEmployeePaymentEventTaxLine;
            if (employeePaymentEventTaxLine != null)
            {
                return employeePaymentEventTaxLine.TaxPayrollCategoryId == categoryId;
            }

            return false;
        }
    }
}
