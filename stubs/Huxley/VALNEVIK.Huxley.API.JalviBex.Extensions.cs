// Stand-in for the platform's JalviBex entity extensions (VALNEVIK.Huxley.API.JalviBex.Extensions): payroll
// line helpers and the journal parent link.
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.JalviBex.API.Entities;

namespace VALNEVIK.Huxley.API.JalviBex.Extensions
{
    public static class EmployeePaymentLineExtensions
    {
        /// <summary>The payroll category a template line pays, whatever its kind; null for a kind not known here.</summary>
        public static int? GetPayrollCategoryIdFromEmployeePaymentTemplateLine(this IEmployeePaymentTemplateLineBase line)
        {
            switch (line)
            {
                case IEmployeePaymentTemplateLine a: return a.PayrollCategoryId;
                case IEmployeePaymentTemplateHourlyWagesLine a: return a.HourlyWagesPayrollCategoryId;
                case IEmployeePaymentTemplateEntitlementLine a: return a.EntitlementPayrollCategoryId;
                case IEmployeePaymentTemplateDeductionLine a: return a.DeductionPayrollCategoryId;
                case IEmployeePaymentTemplateExpenseLine a: return a.ExpensePayrollCategoryId;
                case IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine a: return a.SuperannuationDeductionBeforeTaxPayrollCategoryId;
                case IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine a: return a.SuperannuationDeductionAfterTaxPayrollCategoryId;
                case IEmployeePaymentTemplateSuperannuationExpenseLine a: return a.SuperannuationExpensePayrollCategoryId;
                case IEmployeePaymentTemplateTaxLine a: return a.TaxPayrollCategoryId;
                default: return null;
            }
        }

        /// <summary>The payroll category a pay-event line pays, whatever its kind; null for a kind not known here.</summary>
        public static int? GetPayrollCategoryIdFromEmployeePaymentEventLine(this IEmployeePaymentEventLineBase line)
        {
            switch (line)
            {
                case IEmployeePaymentEventLine a: return a.PayrollCategoryId;
                case IEmployeePaymentEventHourlyWagesLine a: return a.HourlyWagesPayrollCategoryId;
                case IEmployeePaymentEventEntitlementLine a: return a.EntitlementPayrollCategoryId;
                case IEmployeePaymentEventDeductionLine a: return a.DeductionPayrollCategoryId;
                case IEmployeePaymentEventExpenseLine a: return a.ExpensePayrollCategoryId;
                case IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine a: return a.SuperannuationDeductionBeforeTaxPayrollCategoryId;
                case IEmployeePaymentEventSuperannuationDeductionAfterTaxLine a: return a.SuperannuationDeductionAfterTaxPayrollCategoryId;
                case IEmployeePaymentEventSuperannuationExpenseLine a: return a.SuperannuationExpensePayrollCategoryId;
                case IEmployeePaymentEventTaxLine a: return a.TaxPayrollCategoryId;
                default: return null;
            }
        }
    }

    public static class JournalTransactionExtensions
    {
        /// <summary>Points each line of the transaction at the transaction.</summary>
        public static void UpdateJournalParent(this IJournalTransaction journalTransaction)
        {
            foreach (var line in journalTransaction.JournalLines)
            {
                line.JournalParent = journalTransaction;
            }
        }
    }
}
