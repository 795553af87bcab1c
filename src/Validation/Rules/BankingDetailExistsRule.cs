/*
 * Fails with BankingDetailsFieldRequired when the banking details value is null.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class BankingDetailExistsRule : PropertyRule<IBankingDetails>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.BankingDetailsFieldRequired;

        public override bool Evaluate(IScopedDictionary context, IBankingDetails value)
        {
            // This is the only check here that rejects null details; the field-level checks above
            // let null through.
            return value != null;
        }
    }
}
