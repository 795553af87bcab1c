/*
 * Forbids changing the currency of an existing account when the context's IsDefaultAccountSetting
 * check is true for that account's id.
 */
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountCantChangeCurrencyIfLinkedAccountRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.CantChangeAccCurrencyForLinkedAccWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            // New accounts, and accounts whose ForeignCurrencyId still equals the tracked
            // currency, pass without consulting the context.
            if (!account.Id.IsNew() && value.ForeignCurrencyId != account.TrackedCurrencyId)
            {
                return !context.IsDefaultAccountSetting(value.Id);
            }

            return true;
        }
    }
}
