/*
 * Rejects an employee payment event whose payment method is EFT but whose allocation collection is
 * empty; other methods pass.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class ElectronicPaymentEventMethodHasPaymentAllocationsRule : ObjectRule<ISAPIEmployeePaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.ElectronicPaymentEventMissingPaymentAllocation;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, ISAPIEmployeePaymentEvent value)
        {
            // A null collection passes, so for EFT only a present but empty collection fails.
            if (value.EmployeePaymentEventAllocations == null)
            {
                return true;
            }

            // Any non-EFT method passes; EFT needs at least one allocation.
            return value.PaymentMethod != PaymentMethodEmployee.EFT || value.EmployeePaymentEventAllocations.Count > 0;
        }
    }
}
