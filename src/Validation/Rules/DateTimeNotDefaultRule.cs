/*
 * Reuses ValueNotDefaultRule<DateTime> for the check itself and overrides only the failure code,
 * so a date failing this rule reports InvalidDateValue.
 */
using System;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class DateTimeNotDefaultRule : ValueNotDefaultRule<DateTime>
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// DateTimeRequiredRule returns this same code, so a nullable date and a non-nullable date
        /// fail with one code.
        /// </summary>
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
