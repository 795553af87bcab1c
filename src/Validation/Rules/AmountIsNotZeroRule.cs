/*
 * Validation rule that fails with AmountIsZero when an amount's value is exactly zero.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AmountIsNotZeroRule : PropertyRule<IAmount>
    {
        public override ValidationCodes DefaultFailureCode { get { return ValidationCodes.AmountIsZero; } }

        public override bool Evaluate(IScopedDictionary context, IAmount amount)
        {
            // A null amount counts as passing.
            if (amount == null)
                return true;

            // Exact comparison with zero, so a value of 0 fails and 0.01 passes.
            return amount.Value != 0;
        }
    }
}
