/*
 * Stops an existing Bank asset account or Credit liability account from being turned into a
 * header. Only a change from non-header to header fails; new accounts and accounts already tracked
 * as headers pass.
 */
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountBankCreditSubTypeToHeaderRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountCannotBeParentWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            // For example, an existing Liability with sub type Credit, tracked IsHeader false and
            // now IsHeader true, fails. An Asset with sub type Credit passes, because the type and
            // sub type must match one of the two pairs.
            if (!account.Id.IsNew() &&
                    value.IsHeader && value.IsHeader != account.TrackedIsHeader &&
                        ((value.AccountType == AccountType.Asset && value.SubType == SubAccountType.Bank) ||
                         (value.AccountType == AccountType.Liability && value.SubType == SubAccountType.Credit)))
            {
                return false;
            }

            return true;
        }
    }
}
