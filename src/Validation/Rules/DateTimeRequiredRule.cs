/*
 * Applies ValueNotNullRule to a nullable DateTime and overrides only the failure code. A date
 * failing this rule reports InvalidDateValue, the code DateTimeNotDefaultRule uses, not the
 * FieldIsMandatory code of StringRequiredRule.
 */
using System;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class DateTimeRequiredRule : ValueNotNullRule<DateTime?>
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
                return ValidationCodes.InvalidDateValue;
            }
        }

        #endregion

        #region Methods

        #endregion

        #region Private Methods

        #endregion
    }
}
