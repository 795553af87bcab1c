/*
 * Decides whether an account may carry a foreign currency. Accounts without a ForeignCurrencyId
 * pass. Otherwise multi-currency must be on and the account must be a non-header balance sheet
 * account.
 */
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountCurrencyAllowedRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.InvalidCurrencySettingWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount account)
        {
            if (!account.ForeignCurrencyId.HasValue) return true;

            var preferences = context.GetCompanyPreferences<ICompanyPreferencesProjection>();

            // System accounts that are neither postable nor headers are excluded as well. For
            // example, a system, non-postable, non-header balance sheet account with a currency
            // fails even when multi-currency is on.
            var systemAccountWithoutHeader = account.IsSystem && !account.IsPostable && !account.IsHeader;

            return preferences.UseMultiCurrency && account.IsBalanceSheetAccount && !account.IsHeader && !systemAccountWithoutHeader;
        }
    }
}
