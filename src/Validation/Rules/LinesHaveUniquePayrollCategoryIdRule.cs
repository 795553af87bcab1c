/*
 * Fails a payment event when two lines of the same kind share a payroll category id. For each line
 * kind it compares the number of lines with the number of distinct category ids among them. The
 * kinds are checked one after another and the first mismatch ends the chain, so the event passes
 * only when every kind has unique ids.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;
using System;
using System.Linq;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks the number of lines with unique PayrollCategoryId's
    /// </summary>
    internal class LinesHaveUniquePayrollCategoryIdRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent paymentEvent)
        {
            // The first check covers lines of the general line type, grouped by PayrollCategoryId.
            // Each specific line kind is then checked by its own category property.
            if (ComparePayrollCategoryLineCount<IEmployeePaymentEventLine>(paymentEvent, l => l.PayrollCategoryId))
            {
                if (ComparePayrollCategoryLineCount<IEmployeePaymentEventHourlyWagesLine>(paymentEvent, l => l.HourlyWagesPayrollCategoryId))
                {
                    if (ComparePayrollCategoryLineCount<IEmployeePaymentEventEntitlementLine>(paymentEvent, l => l.EntitlementPayrollCategoryId))
                    {
                        if (ComparePayrollCategoryLineCount<IEmployeePaymentEventExpenseLine>(paymentEvent, l => l.ExpensePayrollCategoryId))
                        {
                            if (ComparePayrollCategoryLineCount<IEmployeePaymentEventDeductionLine>(paymentEvent, l => l.DeductionPayrollCategoryId))
                            {
                                if (ComparePayrollCategoryLineCount<IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine>(paymentEvent, l => l.SuperannuationDeductionBeforeTaxPayrollCategoryId))
                                {
                                    if (ComparePayrollCategoryLineCount<IEmployeePaymentEventSuperannuationDeductionAfterTaxLine>(paymentEvent, l => l.SuperannuationDeductionAfterTaxPayrollCategoryId))
                                    {
                                        if (ComparePayrollCategoryLineCount<IEmployeePaymentEventSuperannuationExpenseLine>(paymentEvent, l => l.SuperannuationExpensePayrollCategoryId))
                                        {
                                            if (ComparePayrollCategoryLineCount<IEmployeePaymentEventTaxLine>(paymentEvent, l => l.TaxPayrollCategoryId))
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Groups the lines of type T by the id the selector returns; equal counts mean no id
        /// repeats. Example: three tax lines with ids 4, 4 and 9 form two groups, and since 3 is
        /// not 2 the check fails. With no lines of type T, both counts are zero and the check
        /// passes.
        /// </summary>
        private static bool ComparePayrollCategoryLineCount<T>(ISAPIEmployeePaymentEvent paymentEvent, Func<T, int> payrollCategoryIdGrouping)
        {
            // Lines that are not of type T are filtered out, so each kind is counted separately
            // from the others.
            var countLines = paymentEvent.Lines.OfType<T>().Count();
            var countGrouping = paymentEvent.Lines.OfType<T>().GroupBy(payrollCategoryIdGrouping).Count();

            if (countLines != countGrouping)
            {
                return false;
            }

            return true;
        }

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.JalviBex_EmployeePaymentEventLineListContainsSamePayrollCategory;
            }
        }
    }
}
