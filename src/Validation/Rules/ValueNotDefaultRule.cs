using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Fails only when the value equals default(TValue). For an int, 0 fails and every other value
    /// passes.
    /// </summary>
    public class ValueNotDefaultRule<TValue> : PropertyRule<TValue> where TValue : struct
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.CommonMustBeGreaterThanZero; }
        }

        public override bool Evaluate(IScopedDictionary context, TValue value)
        {
            return value.Equals(default(TValue)) == false;
        }
    }
}
