/*
 * Fails a superannuation fund whose description matches an existing one. The rule supplies an
 * initialization operation for the fund, together with a callback that sets this rule's key from
 * the fund's description. Evaluate then reads the boolean scoped value under that key. A null fund
 * or a blank description passes.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Checks if there is already a superannuation fund with the same description.
    /// </summary>
    public class SuperannuationFundDescriptionAlreadyExistsRule : DatabaseRule<ISuperannuationFund>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_SuperannuationFundDescriptionAlreadyExists; }
        }

        public override bool Evaluate(IScopedDictionary context, ISuperannuationFund superFund)
        {
            if (superFund == null)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(superFund.Description))
            {
                return true;
            }

            // A true value means a matching description was found, so the rule fails.
            var superAlreadyExists = context.GetScopedValue<string, bool>(this.Key, true);
            return !superAlreadyExists;
        }

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(ISuperannuationFund superFund)
        {
            yield return new DoesSuperannuationFundDescriptionExistInitializationOperation(superFund,
                () => this.SetKey(superFund.Description));
        }
    }
}
