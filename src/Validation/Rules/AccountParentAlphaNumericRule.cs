using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Services.Queries;
using VALNEVIK.Huxley.API.Utilities.DTO;
using VALNEVIK.Huxley.API.Utilities.DTO.Events.BusinessEventBase;
using VALNEVIK.Huxley.API.Utilities.DTO.Request;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
	/// <summary>
	/// With alphanumeric identifiers on, a non-system account must have an existing parent that is
	/// a header of the same account type.
	/// </summary>
	public class AccountParentAlphaNumericRule : ObjectRule<IAccount>
	{

        #region Constants

        private const Int32 LEVEL_SYSTEM_ACCOUNT = (Int32)1;

        #endregion

        #region Fields

        /// <summary>
        /// Set by Evaluate on each failing path.
        /// </summary>
        private ValidationCodes _defaultFailureCode = ValidationCodes.ParentAccountMustSpecifyDictionaryParentIfAlphaNumericPreferenceIsOn;

        #endregion

        #region Overrides

        public override ValidationCodes DefaultFailureCode
        {
            get 
            {        
                // Read after Evaluate; the value depends on which check failed.
                return this._defaultFailureCode;
            }
        }

        #endregion

		#region Methods

		public override bool Evaluate(IScopedDictionary context, IAccount value) 
		{

            //get the project from query
            var companyPreferences = context.GetCompanyPreferences();
            
            //if alphanumeric is not turned on, exit
            if ( companyPreferences.UseAlphaAccountIdentifier == false )
                return true;

			var newAccount = (ISAPIAccount)value;

            //if this is a system account, exit
            if (newAccount.Level == LEVEL_SYSTEM_ACCOUNT)
                return true;

            this._defaultFailureCode = ValidationCodes.ParentAccountMustSpecifyDictionaryParentIfAlphaNumericPreferenceIsOn;

            //if there's no parent account, they're using dictionaries so it's invalid
            if ( newAccount.ParentAccountId.HasValue == false)
                return false;

            var parentAccount = context.GetAccountById<IAccountValidationProjection>(newAccount.ParentAccountId);

            // A parent id that no longer resolves to an account fails with the same code.
            if ( parentAccount == null )
                return false;

            // The type check runs before the header check, so a parent wrong on both counts
            // reports the type mismatch.
            if ( value.AccountType != parentAccount.AccountType )
            {
                this._defaultFailureCode = ValidationCodes.AlphaAccountParentMustHaveSameAccountType;
                return false;
            }

            if ( parentAccount.IsHeader == false )
            {
                this._defaultFailureCode = ValidationCodes.AlphaAccountsParentMustBeAHeader;
                return false;
            }

            return true;

		}

		#endregion

	}
}
