/*
 * Base for precision rules over numeric types. Subclasses such as DecimalPrecisionRule implement
 * Evaluate and call ValidateValue. ValidateValue counts the digits after the decimal point in the
 * value's invariant string form and compares that count with the allowed precision.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;
using System;
using System.Globalization;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public abstract class NumericPrecisionRule<TNumeric> : PropertyRule<TNumeric, int>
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
                return ValidationCodes.FieldAmountExceedsMoneyFormat;
            }
        }

        #endregion

        #region Methods

        protected bool ValidateValue(decimal value, int precision)
        {
            // The value is normalized first so trailing zeros do not count. Example: 1.2300
            // becomes "1.23" and counts two decimals, not four.
            var valueString = GetTruncatedValue(value).ToString(CultureInfo.InvariantCulture);
            // Uses the invariant separator to match the invariant formatting above, so the search
            // finds "." whatever the current culture is.
            var decimalPointString = NumberFormatInfo.InvariantInfo.NumberDecimalSeparator;

            var decimalInString = valueString.IndexOf(decimalPointString, StringComparison.Ordinal);
            // No separator means a whole number, which meets any precision, including 0.
            if (decimalInString == -1)
            {
                return true;
            }

            // Digits after the point are the length minus the separator's index minus its length.
            // Example: "12.345" has length 6 and "." at index 2, so 6 - 3 = 3 digits. Precision 2
            // fails and precision 3 passes.
            if (valueString.Length - (decimalInString + decimalPointString.Length) <= precision)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Private Methods

        private static decimal GetTruncatedValue(decimal rawDecimal)
        {
            // Dividing by one keeps the value but drops trailing zeros from its decimal scale.
            return rawDecimal / 1.0000000000000000000000000000m;
        }

        #endregion
    }
}
