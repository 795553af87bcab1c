using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Fails only when the value is null. For a non-nullable value type TValue, the check can never
    /// fail.
    /// </summary>
    public class ValueNotNullRule<TValue> : PropertyRule<TValue>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.CommonMustBeGreaterThanZero; }
        }

        public override bool Evaluate(IScopedDictionary context, TValue value)
        {
            return value != null;
        }
    }
}
