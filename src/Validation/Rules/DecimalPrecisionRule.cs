/*
 * Checks that a decimal has no more digits after the decimal point than the precision argument. It
 * passes both straight to ValidateValue of NumericPrecisionRule and does not use the context.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class DecimalPrecisionRule : NumericPrecisionRule<Decimal>
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        #endregion

        #region Methods

        /// <summary>
        /// Example: 12.345 with precision 2 fails, and 12.34 with precision 2 passes.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, Decimal value, int precision)
        {
            return this.ValidateValue(value, precision);
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
