/*
 * Rejects an opening-balance change on the account designated by the
 * AccountOpeningBalanceHistoricalBalancing default setting. Unchanged balances and other accounts
 * pass.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Database.Utilities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class AccountOpeningBalanceHistoricalBalancingRule : ObjectRule<IAccount>
	{
		#region Overrides

		public override ValidationCodes DefaultFailureCode
		{
            get { return ValidationCodes.AccountOpeningBalanceHistoricalBalancingRuleFailed; }
		}

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
	        // The cast exposes TrackedOpeningBalance, which is compared with the current opening
	        // balance.
	        var newAccount = (ISAPIAccount)value;

            // if immaterial, exclude from balancing
            if (value.OpeningBalance.Value == newAccount.TrackedOpeningBalance.Value)
                return true;

            var historicalRecordAccount = context.GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(DefaultAccountSettingType.AccountOpeningBalanceHistoricalBalancing);
            // The null-conditional covers both a missing setting and a setting with no account id,
            // and the rule passes in either case.
            if (historicalRecordAccount?.AccountId == null)
                return true;

            // Reached only when the balance changed, and fails when the designated account id
            // equals this account's id. For example, with setting account 42, account 42 fails and
            // account 43 passes.
            return historicalRecordAccount.AccountId.Value != newAccount.Id;
        }

        #endregion
	}
}
