/*
 * Refuses header status for an account whose linked jobs hold a non-zero balance. A database
 * initialization operation supplies the flag, keyed through the callback that sets Key from the
 * account id. There is no tracked-value or new-account check, so an account that is already a
 * header also fails while the flag is true.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLinkedJobBalanceRule : DatabaseRule<IAccount>
    {
        /// <summary>
        /// Set only on failure, so it keeps its default value until a call fails.
        /// </summary>
        private ValidationCodes _DefaultFailureCode;

        public override ValidationCodes DefaultFailureCode => _DefaultFailureCode;

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesAccountLinkedJobBalanceInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            // Detail accounts pass before the scoped flag is looked up.
            if (!account.IsHeader)
            {
                return true;
            }

            var hasNonZeroBalanceJobs = context.GetScopedValue<string, bool>(Key, true, false);

            if (hasNonZeroBalanceJobs)
            {
                _DefaultFailureCode = ValidationCodes.CannotChangeHeaderAccountDueToLinkedJobBalance;
                return false;
            }

            return true;
        }
    }
}
