/*
 * Fails a non-reversal payment event when any of its allocations has a negative amount; reversals
 * pass here and are checked by the reversal rules.
 */
using System.Linq;
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class MinimumAllocationAmountBelowZeroRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.MinimumEmployeePaymentEventAllocationAmountBelowZero;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent employeePaymentEvent)
        {
            // No validation for reversals
            if (employeePaymentEvent.IsReversal)
            {
                return true;
            }

            // Allocations are held as key-value pairs, and only the values are inspected.
            var employeePaymentEventAllocations = employeePaymentEvent.EmployeePaymentEventAllocations.Select(kvp => kvp.Value);
            // Only strictly negative amounts fail, so -0.01 fails while 0 passes; the conditional
            // simply negates Any.
            return employeePaymentEventAllocations.Any(allocation => allocation.AllocationAmount < 0) ? false : true;
        }
    }
}
