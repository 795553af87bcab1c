/*
 * Ensures that a non-empty identifier is not shared with any other account in the context's
 * account collection.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountIdentifierIsUniqueRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.P_TMC_AccountIdentifierMustBeUnique;
            }
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // A null or empty identifier is never checked for uniqueness.
            if (string.IsNullOrEmpty(value.Identifier))
            {
                return true;
            }
            // Excluding the same Id stops the account from clashing with its own stored copy.
            // String == is ordinal and case-sensitive, so "a1" and "A1" do not clash.
            return !context.GetAccounts().Values.Any(a => (a.Identifier == value.Identifier) && a.Id != value.Id);
        }
    }
}
