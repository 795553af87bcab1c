/*
 * Fails a string longer than the maxLength argument. Null, empty and whitespace-only strings pass
 * whatever their length.
 */
using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class StringMaxLengthRule : PropertyRule<String, int>
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.ExceedsMaxLength;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, string str, int maxLength)
        {
            // Let empty values pass
			if (string.IsNullOrWhiteSpace(str))
            {
                // Example: a string of ten spaces passes even with maxLength 5, because blank
                // values never reach the length check.
                return true;
            }

            // Length counts UTF-16 code units. Example: with maxLength 5, "abcde" passes and
            // "abcdef" fails.
            return str.Length <= maxLength;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
