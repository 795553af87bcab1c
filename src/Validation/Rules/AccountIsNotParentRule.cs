/*
 * Fails an account whose ParentAccountId equals its own Id, so that no account is recorded as its
 * own parent.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountIsNotParentRule : ObjectRule<IAccount>
    {
        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.P_TMC_AccountTypeCannotBeStatistical;
            }
        }

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // The direct cast throws InvalidCastException when the value does not implement
            // ISAPIAccount.
            var val = ((ISAPIAccount)value);
            if (val.Id == val.ParentAccountId)
            {
                return false;
            }

            return true;
        }
    }
}
