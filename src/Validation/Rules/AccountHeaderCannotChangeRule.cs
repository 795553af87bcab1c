/*
 * When alpha account identifiers are enabled, forbids flipping IsHeader in either direction on an
 * account that is not new. With the preference off, every account passes.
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
    public class AccountHeaderCannotChangeRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.AccountTypeHeaderChange;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            if (!context.GetCompanyPreferences().UseAlphaAccountIdentifier)
            {
                return true;
            }

            var account = (ISAPIAccount)value;

            // The newness test here uses account.IsNew rather than Id.IsNew(). For example, a
            // saved account tracked as detail and now set to header fails.
            if (value.IsHeader != account.TrackedIsHeader && !account.IsNew) return false;

            return true;
        }
    }
}
