/*
 * Forbids level-one accounts that are not flagged as system accounts; system accounts and every
 * other level pass.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountLevelRule : ObjectRule<IAccount>
    {
        private const int LEVEL_SYSTEM_ACCOUNT = 1;


        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.P_TMC_UserCannotCreateSystemLevelAccount;
            }
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            IAccount acc = (IAccount)value;

            // Example: Level 1 with IsSystem false fails. Level 1 with IsSystem true, or Level 2
            // with either flag, passes.
            if (acc.Level == LEVEL_SYSTEM_ACCOUNT && acc.IsSystem == false)
            {
                return false;
            }

            return true;
        }
    }
}
