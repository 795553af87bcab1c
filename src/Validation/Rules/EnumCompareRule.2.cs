/*
 * Two ready-made enum comparison rules that differ only in the Expect value they set on the shared
 * EnumCompareRule base. The equal rule sets it to true and the unequal rule sets it to false.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Use out of the box EnumEqualRule and EnumUnequalRule
    /// </summary>
    public class EnumEqualRule : EnumCompareRule
    {
        public EnumEqualRule()
        {
            Expect = true;
        }
    }

    public class EnumUnequalRule : EnumCompareRule
    {
        public EnumUnequalRule()
        {
            Expect = false;
        }
    }
}
