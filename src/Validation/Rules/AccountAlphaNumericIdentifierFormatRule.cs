/*
 * Checks the length of an account identifier string, but only when company preferences turn on
 * alpha account identifiers; with the preference off, every value passes. The failure code depends
 * on which check failed, so DefaultFailureCode means something only after Evaluate has run.
 */
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountAlphaNumericIdentifierFormatRule : PropertyRule<string, int>
    {
        /// <summary>
        /// Starts as the format code, and Evaluate overwrites it on every call that gets past the
        /// preference check.
        /// </summary>
        private ValidationCodes _failureCode = ValidationCodes.InvalidAccountNumberFormatWarning;
        public override ValidationCodes DefaultFailureCode { get => _failureCode; }

        public override bool Evaluate(IScopedDictionary context, string value, int param)
        {
            if (!context.GetCompanyPreferences().UseAlphaAccountIdentifier) return true;

            if (string.IsNullOrEmpty(value))
            {
                // Empty text gets its own code; over-length failures use the format code.
                _failureCode = ValidationCodes.AlphaAccountNumberMissingWarning;
                return false;
            }

            // This resets the code so that an earlier empty-value failure does not linger. For
            // example, with param 10, "ABC" passes and an 11-character value fails with the format
            // code.
            _failureCode = ValidationCodes.InvalidAccountNumberFormatWarning;
            return value.Length <= param;
        }
    }
}
