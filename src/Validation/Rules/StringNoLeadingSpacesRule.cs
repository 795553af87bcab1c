using System;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class StringNoLeadingSpacesRule : PropertyRule<String>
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
                return ValidationCodes.LeadingWhitespace;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the length rule, a whitespace-only string fails here, because only null and ""
        /// are let through.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, string str)
        {
            // Let empty values pass
            if (string.IsNullOrEmpty(str))
            {
                return true;
            }

            // Missing string case above takes care of the zero length case so we're good for a direct index here
            if (Char.IsWhiteSpace(str[0]))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
