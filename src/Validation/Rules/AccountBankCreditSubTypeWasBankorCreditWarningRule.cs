/*
 * Flags any existing account whose sub type moves away from a tracked Bank or Credit value, and
 * chooses a separate failure code for each case. DefaultFailureCode is meaningful only after a
 * failing Evaluate, because the field is written only on that path.
 */
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountBankCreditSubTypeWasBankorCreditWarningRule : ObjectRule<IAccount>
    {
        /// <summary>
        /// Holds the code from the most recent failing call and is not reset when a call passes.
        /// </summary>
        private ValidationCodes _DefaultFailureCode;

        public override ValidationCodes DefaultFailureCode => _DefaultFailureCode;

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var account = (ISAPIAccount)value;

            if (!account.Id.IsNew() &&
                    value.SubType != account.TrackedSubType &&
                   ((SubAccountType)account.TrackedSubType == SubAccountType.Bank ||
                    (SubAccountType)account.TrackedSubType == SubAccountType.Credit))
            {
                // The outer condition already limits the tracked sub type to Bank or Credit, so
                // reaching the else branch means it was Credit.
                if ((SubAccountType)account.TrackedSubType == SubAccountType.Bank)
                {
                    _DefaultFailureCode = ValidationCodes.AccountBankSubTypeCannotChangeWarning;
                    return false;
                }
                else
                {
                    _DefaultFailureCode = ValidationCodes.AccountCreditSubTypeCannotChangeWarning;
                    return false;
                }
            }

            return true;
        }
    }
}
