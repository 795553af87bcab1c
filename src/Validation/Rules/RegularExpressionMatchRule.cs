/*
 * Fails a non-blank string that the given regular expression does not match. Null, empty and
 * whitespace-only values pass whatever the pattern is.
 */
using System.Text.RegularExpressions;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class RegularExpressionMatchRule : PropertyRule<string, string>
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
                return ValidationCodes.ValueDoesNotMatchRegularExpression;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, string str, string regex)
        {
            // Let empty values pass
			if (string.IsNullOrWhiteSpace(str))
            {
                return true;
            }

            // IsMatch succeeds on a match anywhere in str, so the pattern needs ^ and $ anchors to
            // test the whole value. Example: the pattern \d+ matches "ab1". An invalid pattern
            // makes Regex throw ArgumentException instead of returning false.
            if (Regex.IsMatch(str, regex))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
