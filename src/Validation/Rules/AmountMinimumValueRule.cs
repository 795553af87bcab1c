/*
 * Lower-bound amount check built on ValueCompareRule, reporting
 * AmountMustBeGreaterThanOrEqualToMin on failure.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AmountMinimumValueRule : ValueCompareRule<IAmount>
    {
        public AmountMinimumValueRule() : base(ValidationCodes.AmountMustBeGreaterThanOrEqualToMin) { }

        protected override bool TranslateCompareResult(int compareResult)
        {
            // Zero or any positive result passes, and any negative result fails.
            return compareResult >= 0;
        }
    }
}
