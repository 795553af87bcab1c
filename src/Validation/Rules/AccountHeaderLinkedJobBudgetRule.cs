/*
 * Blocks a header account when the scoped flag from its job-budget initialization operation is
 * set. The operation is built with a callback that calls SetKey for the account Id, and Evaluate
 * reads the flag under Key, so initialization must run first. The failure code is stored in a
 * field when the check fails.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLinkedJobBudgetRule : DatabaseRule<IAccount>
    {
        /// <summary>
        /// Written only when Evaluate fails; until then DefaultFailureCode returns the enum's
        /// default value, and a later pass does not clear it.
        /// </summary>
        private ValidationCodes _DefaultFailureCode;

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return _DefaultFailureCode;
            }
        }

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesAccountLinkedJobBudgetInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(Huxley.Utilities.API.IScopedDictionary context, IAccount value)
        {
            // The direct cast throws InvalidCastException if the value does not implement
            // ISAPIAccount. Non-header accounts pass.
            if (!((ISAPIAccount)value).IsHeader)
            {
                return true;
            }

            bool result = context.GetScopedValue(Key, true);

            if (result)
            {
                _DefaultFailureCode = ValidationCodes.P_TMC_HeaderIsLinkedToJobBudget;
                // result is true here, so the rule always fails on this path.
                return !result;
            }
            return true;
        }
    }
}
