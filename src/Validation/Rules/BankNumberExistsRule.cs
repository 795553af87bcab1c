/*
 * Requires banking details to carry a bank number, failing with BankingDetailsBankNumberRequired.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class BankNumberExistsRule : PropertyRule<IBankingDetails>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.BankingDetailsBankNumberRequired;

        public override bool Evaluate(IScopedDictionary context, IBankingDetails value)
        {
            // Null details pass, and only a present record whose bank number is null or empty
            // fails; whitespace counts as present.
            if (value == null) return true;

            return !string.IsNullOrEmpty(value.BankNumber);
        }
    }
}
