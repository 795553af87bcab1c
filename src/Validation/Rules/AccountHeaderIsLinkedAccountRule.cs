/*
 * Refuses to make an account a header when the context's IsDefaultAccountSetting check is true for
 * its id; detail accounts pass without that check. It does not compare against tracked values, so
 * an existing header in that setting fails too.
 */
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderIsLinkedAccountRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.CannotSetHeaderWarning;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            if (!account.IsHeader) return true;

            return !context.IsDefaultAccountSetting(account.Id);
        }
    }
}
