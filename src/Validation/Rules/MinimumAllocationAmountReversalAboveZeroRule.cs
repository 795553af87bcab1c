/*
 * For reversal payment events only, fails when an allocation of type ReversalOfBalanceAdjustment
 * has a positive amount; non-reversal events always pass.
 */
using System.Linq;
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class MinimumAllocationAmountReversalAboveZeroRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.MinimumEmployeePaymentEventAllocationReversalAmountAboveZero;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent employeePaymentEvent)
        {
            // Only validate reversals
            if (!employeePaymentEvent.IsReversal)
            {
                return true;
            }

            // Only the values of the allocation pairs are examined.
            var employeePaymentEventAllocations = employeePaymentEvent.EmployeePaymentEventAllocations.Select(kvp => kvp.Value);
            // Allocations of other types are ignored, and zero passes; a
            // ReversalOfBalanceAdjustment allocation of 10 fails, while one of 0 or -10 passes.
            return employeePaymentEventAllocations.Any(allocation => allocation.AllocationType == AllocationType.ReversalOfBalanceAdjustment && allocation.AllocationAmount > 0)
                ? false
                : true;
        }
    }
}
