/*
 * Rejects a parent link on an account at the level held in LEVEL_SYSTEM_ACCOUNT; accounts at any
 * other level pass whatever their parent.
 */
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountDoesNotHaveParentRule : ObjectRule<IAccount>
    {
        private const int LEVEL_SYSTEM_ACCOUNT = 1;

        public override ValidationCodes DefaultFailureCode => ValidationCodes.SystemAccountNotAllowRelation;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // For example, Level 1 with ParentAccountId 42 fails, while Level 1 with no parent, or
            // Level 2 with any parent, passes.
            if (value.Level == LEVEL_SYSTEM_ACCOUNT)
            {
                if (value.ParentAccountId.HasValue)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
