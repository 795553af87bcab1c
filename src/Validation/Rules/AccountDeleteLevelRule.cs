/*
 * Compares two integers and passes only when the checked value is strictly greater than the
 * parameter.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountDeleteLevelRule : PropertyRule<int, int>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountCannotAddChildLevelUnderHeaderType;

        /// <summary>
        /// For example, value 3 with param 2 passes, while value 2 with param 2 fails, and so does
        /// value 1.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, int value, int param)
        {
            if (value <= param)
            {
                return false;
            }
            return true;
        }
    }
}
