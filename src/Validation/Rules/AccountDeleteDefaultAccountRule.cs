/*
 * Blocks deleting an account that the scoped context reports as a default account setting, and
 * fails with DefaultAccountsCannotBeDeleted.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	public class AccountDeleteDefaultAccountRule : ObjectRule<IAccount>
	{
		#region Overrides

		public override ValidationCodes DefaultFailureCode
		{
			get { return ValidationCodes.DefaultAccountsCannotBeDeleted; }
		}

        public override Boolean Evaluate(IScopedDictionary context, IAccount value)
        {
			// Passes only when the account's id is not a default account setting. The lookup uses
			// the id alone, so the account's other fields play no part.
			return !context.IsDefaultAccountSetting(value.Id);
        }

        #endregion
	}
}
