/*
 * For reversal payment events only, fails when a Normal allocation has a negative amount;
 * non-reversal events and other allocation types are not checked.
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
    public class MinimumAllocationAmountReversalBelowZeroRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.MinimumEmployeePaymentEventAllocationReversalAmountBelowZero;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent employeePaymentEvent)
        {
            // Only validate reversals
            if (!employeePaymentEvent.IsReversal)
            {
                return true;
            }
            var employeePaymentEventAllocations = employeePaymentEvent.EmployeePaymentEventAllocations.Select(kvp => kvp.Value);
            // Zero passes, so a Normal allocation of -5 fails while 0 or 5 passes. With the
            // above-zero reversal rule, this holds Normal and balance-adjustment allocations on a
            // reversal to opposite signs.
            return employeePaymentEventAllocations.Any(allocation => allocation.AllocationType == AllocationType.Normal && allocation.AllocationAmount < 0)
                ? false
                : true;
        }
    }
}
