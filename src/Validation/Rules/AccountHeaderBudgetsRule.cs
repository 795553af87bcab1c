/*
 * Stops an account from becoming a header while it has a non-zero budget. The budget flag comes
 * from a database initialization operation whose callback sets Key from the account id. Evaluate
 * reads the flag under Key and compares the current IsHeader with the tracked value.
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
    public class AccountHeaderBudgetsRule : DatabaseRule<IAccount>
    {
        private ValidationCodes _DefaultFailureCode;

        public override ValidationCodes DefaultFailureCode => _DefaultFailureCode;

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesHasNonZeroBudgetExistInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;
            // The flag is read before the header check, so the lookup happens even when IsHeader
            // does not change.
            var hasNonZeroBudget = context.GetScopedValue<string, bool>(Key, true, false);

            // Only a change from non-header to header with the flag set fails. The code written
            // here is the only value this field is ever given.
            if ((account.IsHeader && !account.TrackedIsHeader) && hasNonZeroBudget)
            {
                _DefaultFailureCode = ValidationCodes.HeaderBudgetAmount;
                return false;
            }

            return true;
        }
    }
}
