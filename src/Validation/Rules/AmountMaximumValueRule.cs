/*
 * Upper-bound amount check built on ValueCompareRule, reporting AmountMustBeLessThanOrEqualToMax
 * on failure.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AmountMaximumValueRule : ValueCompareRule<IAmount>
    {
        public AmountMaximumValueRule() : base(ValidationCodes.AmountMustBeLessThanOrEqualToMax) { }

        protected override bool TranslateCompareResult(int compareResult)
        {
            // Zero or any negative result passes, and any positive result fails.
            return compareResult <= 0;
        }
    }
}
