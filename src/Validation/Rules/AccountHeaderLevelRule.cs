/*
 * Rejects a header account that sits at the level given as the rule parameter. For example, with
 * level 1, a header at Level 1 fails, while a detail account at Level 1 or a header at Level 2
 * passes.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountHeaderLevelRule : ObjectRule<IAccount, int>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.RootLevelAccountNotHeader;

        public override bool Evaluate(IScopedDictionary context, IAccount account, int level)
        {
            return account.Level != level || !account.IsHeader;
        }
    }
}
