/*
 * Stops an existing detail account from becoming a header while its current balance is not zero.
 * The balance comes from an initialization operation whose callback sets Key from the account id.
 * It is read as a nullable decimal only when that header change is actually happening.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderCurrentBalanceRule : DatabaseRule<IAccount>
    {
        private ValidationCodes _DefaultFailureCode;

        public override ValidationCodes DefaultFailureCode => _DefaultFailureCode;

        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new GetAccountHeaderBalanceInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            if (!account.Id.IsNew() && value.IsHeader && !account.TrackedIsHeader)
            {
                var currentBalance = context.GetScopedValue<string, decimal?>(Key, true, null);

                // A null balance compares unequal to zero, so a null balance fails just as 150.00
                // does; only an exact 0 passes.
                if (currentBalance != decimal.Zero)
                {
                    // This is the only assignment, so the field keeps its default value until the
                    // first failure.
                    _DefaultFailureCode = ValidationCodes.CannotChangeHeaderAccountDueToCurrentBalance;
                    return false;
                }
            }

            return true;
        }
    }
}
