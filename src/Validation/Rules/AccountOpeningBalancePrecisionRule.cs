/*
 * Checks that an opening balance amount fits the precision the caller supplies. It passes the
 * amount's Value to the base class's ValidateValue and reports the out-of-precision code on
 * failure.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountOpeningBalancePrecisionRule : NumericPrecisionRule<IMutableAmount>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.P_TMC_Validation_ValueOutOfPrecision;
            }
        }

        public override bool Evaluate(IScopedDictionary context, IMutableAmount value, int precision)
        {
            return ValidateValue(value.Value, precision);
        }
    }
}
