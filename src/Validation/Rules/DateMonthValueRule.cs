/*
 * Accepts an integer only when it is a calendar month number; anything else fails with the
 * invalid-month code.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class DateMonthValueRule : PropertyRule<int>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.General_InvalidDateMonth;

        public override bool Evaluate(IScopedDictionary context, int value)
        {
            // Both bounds are inclusive, so 1 and 12 pass while 0 and 13 fail.
            if (value < 1 || value > 12)
            {
                return false;
            }
            return true;
        }
    }
}
