/*
 * Checks that a single email address is well formed by delegating to
 * EmailUtility.IsValidEmailAddress.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class EmailFormatRule : PropertyRule<string>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.EmailFormatIncorrect;

        public override bool Evaluate(IScopedDictionary context, string email)
        {
            return EmailUtility.IsValidEmailAddress(email);
        }
    }
}
