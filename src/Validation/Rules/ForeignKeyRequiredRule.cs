/*
 * Requires a foreign key id to be set, failing with MissingForeignKey.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <remarks>
    /// all foreign keys should have the same code
    /// </remarks>
    public class ForeignKeyRequiredRule : PropertyRule<int?>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.MissingForeignKey;

        public override bool Evaluate(IScopedDictionary context, int? value)
        {
            // Both null and 0 fail, so 0 is treated as "no key"; every other value, negatives
            // included, passes.
            return value != null && value != 0;
        }
    }
}
