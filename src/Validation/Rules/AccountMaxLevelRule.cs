/*
 * Caps the depth of existing accounts at MaxLevel, which starts at 4, and holds header accounts
 * strictly below it. Accounts whose Id is new are not checked.
 */
using VALNEVIK.Huxley.Configuration.API;
using VALNEVIK.Huxley.Configuration.API.Keys;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.JalviBex.QueryRepository.Utilities;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountMaxLevelRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.P_TMC_AccountLevelGreaterThanMax;
            }
        }

        /// <summary>
        /// An instance field rather than a constant, initialised to 4 and read only by Evaluate.
        /// </summary>
        int MaxLevel = 4;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            if (!value.Id.IsNew())
            {
                // Example: a detail account at level 4 passes, a header at level 4 fails, and any
                // account at level 5 fails.
                if (value.Level > MaxLevel || (value.IsHeader && value.Level >= MaxLevel))
                {
                    return false;
                }                
            }
            return true;

        }
    }
}
