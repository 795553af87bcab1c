/*
 * Checks that an amount fits the given precision by passing its underlying Value to the inherited
 * ValidateValue check.
 */
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AmountPrecisionRule : NumericPrecisionRule<IMutableAmount>
    {
        public override bool Evaluate(IScopedDictionary context, IMutableAmount value, int precision)
        {
            return ValidateValue(value.Value, precision);
        }
    }
}
