/*
 * Fails a payment event whose percentage allocations add up to more than 100, using the same sum
 * as the payment template rule.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Resources;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class TotalPercentagePaymentEventRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode => (ValidationCodes)Reference.ValidationCodes.EmployeePaymentEventTotalPercentageInvalid;

        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent template)
        {
            if (template.EmployeePaymentEventAllocations == null)
            {
                return true;
            }

            // Other allocation types are left out of the sum. Percentages of 60 and 40 pass at
            // exactly 100, while 60 and 50 fail. An empty list sums to 0 and passes.
            return template
                    .EmployeePaymentEventAllocations
                    .Select(a => a.Value)
                    .Where(a => a.AllocationType == AllocationType.Percentage)
                    .Sum(a => a.AllocationAmount)
                <= 100;
        }
    }
}
