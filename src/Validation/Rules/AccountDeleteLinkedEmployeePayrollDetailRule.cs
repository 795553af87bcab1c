/*
 * Blocks account deletion when the account is linked to employee payroll details, but only in the
 * Australian compliance region. One operation is yielded with the account id, and its callback
 * passes that id to SetKey. Evaluate combines the context's compliance region with the boolean
 * under Key.
 */
using System.Collections.Generic;
using VALNEVIK.JalviBex.API.Query.ScopedValues;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountDeleteLinkedEmployeePayrollDetailRule : DatabaseRule<IAccount>
    {
        /// <summary>
        /// This rule reports the same code as the customer selling details rule.
        /// </summary>
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountDeleteInUsedByCustomeSellingDetails;

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {            
			yield return new DoesAccountLinkedEmployeePayrollDetailsInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // The && short-circuits, so outside Australia the scoped flag is never read and the
            // rule passes. In Australia with the flag true, the rule fails. In Australia with the
            // flag false, it passes.
            if (context.GetComplianceRegion() == ComplianceRegion.Australia &&
                context.GetScopedValue(Key, true, false))
            {
                return false;
            }

            return true;
        }
    }
}
