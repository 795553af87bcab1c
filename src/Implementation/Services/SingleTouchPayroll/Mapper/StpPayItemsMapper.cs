/*
 * Turns an employee's payroll-category registers into STP pay items grouped by kind. MapPayItems
 * first gets the tax category's associated IDs from the category mapper. For each register it then
 * finds the matching category, has the pay-item mapper build one PayItem from the event lines and
 * register, and files the item under a fixed group key chosen by category type. The result is a
 * new dictionary of lists in which a key exists only if at least one item landed under it, so
 * callers must handle a missing key rather than expect an empty list.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Implementation.Services.SingleTouchPayroll.Mapper
{
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.API.Projections;
    using VALNEVIK.JalviBex.BusinessLayer.Interfaces.Services.Payroll.SingleTouchPayroll.Mapper;
    using VALNEVIK.JalviBex.BusinessOperations.StpPayload;

    public class StpPayItemsMapper : IStpPayItemsMapper
    {
        /// <summary>
        /// Group keys of the returned dictionary; employer super and superannuation deductions
        /// share the SuperDeductions key.
        /// </summary>
        private const string EarningsKey = "Earnings";
        private const string DeductionsKey = "Deductions";
        private const string TaxesKey = "Taxes";
        private const string SuperannuationDeductionsKey = "SuperDeductions";
        private const string SuperannuationExpensesKey = "SuperExpenses";
        private readonly IStpPayloadPayItemMapper _stpPayloadPayItemMapper;
        private readonly IStpPayloadCategoryMapper _stpPayloadCategoryMapper;

        public StpPayItemsMapper(IStpPayloadPayItemMapper stpPayloadPayItemMapper, IStpPayloadCategoryMapper stpPayloadCategoryMapper)
        {
            _stpPayloadPayItemMapper = stpPayloadPayItemMapper;
            _stpPayloadCategoryMapper = stpPayloadCategoryMapper;
        }

        public IDictionary<string, IList<PayItem>> MapPayItems(IList<IPayrollCategoryProjection> payrollCategories, IList<IEmployeePayrollCategoryRegistersProjection> registers, IList<IEmployeePaymentEventLineBase> eventLines)
        {
            var payItems = new Dictionary<string, IList<PayItem>>();
            // Computed once per call and materialised so every pay item's tax-exempt check reuses
            // the same list.
            var associatedTaxCategoryIds = _stpPayloadCategoryMapper.GetAssociatedTaxPayrollCategoryIds(payrollCategories).ToList();
            foreach (var register in registers)
            {
                // First throws InvalidOperationException if a register refers to a category that
                // is not in payrollCategories.
                var payrollCategory = payrollCategories.First(x => x.Id == register.PayrollCategoryId);

                if (payrollCategory.Type == PayrollCategoryType.Marker || payrollCategory.Type == PayrollCategoryType.Header)
                    continue;

                var payItem = _stpPayloadPayItemMapper.MapPayItem(payrollCategory, eventLines, register, associatedTaxCategoryIds);

                // Categories of types not listed here still go through MapPayItem, but their item
                // is dropped. Within each group, items keep the order of the registers.
                switch (payrollCategory.Type)
                {
                    case PayrollCategoryType.Earnings:
                        AddToDictionary(payItems, StpPayItemsMapper.EarningsKey, payItem);
                        break;
                    case PayrollCategoryType.Deduction:
                        AddToDictionary(payItems, StpPayItemsMapper.DeductionsKey, payItem);
                        break;
                    case PayrollCategoryType.Tax:
                        AddToDictionary(payItems, StpPayItemsMapper.TaxesKey, payItem);
                        break;
                    case PayrollCategoryType.EmployerSuper:
                    case PayrollCategoryType.SuperannuationDeduction:
                        AddToDictionary(payItems, StpPayItemsMapper.SuperannuationDeductionsKey, payItem);
                        break;
                    case PayrollCategoryType.SuperannuationExpense:
                        AddToDictionary(payItems, StpPayItemsMapper.SuperannuationExpensesKey, payItem);
                        break;
                }
            }

            return payItems;
        }

        /// <summary>
        /// Appends to the existing list for the key or creates a one-item list, so the first item
        /// of a kind is what creates the key.
        /// </summary>
        private static void AddToDictionary(IDictionary<string, IList<PayItem>> payItems, string key, PayItem item)
        {
            if (payItems.ContainsKey(key))
            {
                payItems[key].Add(item);
            }
            else
            {
                payItems.Add(key, new List<PayItem> { item });
            }
        }
    }
}
