/*
 * Requires an existing account to sit at level 1 or deeper. An account whose Id is new passes
 * whatever its Level.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountMinLevelRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.P_TMC_UserCannotDecreaseParentAccountLowerThanFirstLevel;
            }
        }
        int MinLevel = 1;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // Example: an existing account at level 0 fails, and one at level 1 passes.
            return value.Id.IsNew() || (value.Level >= MinLevel);
        }
    }
}
