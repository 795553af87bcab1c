/*
 * Restricts opening-balance changes on the account configured as the
 * AccountOpeningBalanceCurrentEarnings default setting, and lets other accounts pass untouched.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountOpeningBalanceCurrentEarningsRule : ObjectRule<IAccount>
    {
        #region Overrides

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.AccountOpeningBalanceCurrentEarningsRuleFailed; }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            // The cast gives access to the tracked opening balance. It throws InvalidCastException
            // when the account does not implement ISAPIAccount.
            var newAccount = (ISAPIAccount)value;

            //call the query
            var defaultAccountSetting = context.GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(DefaultAccountSettingType.AccountOpeningBalanceCurrentEarnings);
            // A missing setting, or one that points at a different account, lets the rule pass.
            if (defaultAccountSetting != null && defaultAccountSetting.AccountId == value.Id)
            {
                // For the configured account the opening balance must equal the tracked value, so
                // any change fails. For example, 100 against a tracked 100 passes, while 120
                // against 100 fails.
                return newAccount.OpeningBalance.Value == (Decimal)newAccount.TrackedOpeningBalance;
            }

            return true;
        }

        #endregion
    }
}
