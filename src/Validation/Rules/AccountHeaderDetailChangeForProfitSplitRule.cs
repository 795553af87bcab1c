/*
 * Blocks switching an Equity account between header and detail while the account is in use. The
 * baseline is the stored account returned by GetAccountById, not tracked fields. The in-use flag
 * comes from an initialization operation whose callback sets Key.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Projections;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderDetailChangeForProfitSplitRule : DatabaseRule<IAccount>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(IAccount instance)
        {
            yield return new DoesAccountsUsedInitializationOperation(instance.Id, () => SetKey(instance.Id));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountCanNotChangeTypeofHeaderwithSplit;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            IAccountProjection dbAccount = context.GetAccountById<IAccountProjection>(value.Id);
            // The rule passes before the usage flag is read when there is no stored account, when
            // IsHeader is unchanged, or when the stored type is not Equity. A change in either
            // direction counts.
            if (dbAccount == null || dbAccount.IsHeader == value.IsHeader || dbAccount.AccountType != AccountType.Equity)
            {
                return true;
            }

            var accountsUsed = context.GetScopedValue<string, bool>(Key, true, false);

            return !accountsUsed;
        }
    }
}
