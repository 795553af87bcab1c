/*
 * Fails a string that changes when upper-cased; null passes.
 */
using JetBrains.Annotations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class StringUpperCaseRule : PropertyRule<string>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.StringMustBeUpperCase;

        [UsedImplicitly]
        public override bool Evaluate(IScopedDictionary context, string value)
        {
            if (value == null)
            {
                return true;
            }

            // ToUpper uses the current culture and Equals compares ordinally; caseless characters
            // such as digits are unchanged, so "AB12" passes and "Ab12" fails.
            return value.ToUpper().Equals(value);
        }
    }
}
