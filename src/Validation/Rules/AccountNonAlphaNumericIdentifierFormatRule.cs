/*
 * Checks the numeric identifier format of accounts when the company does not use alphanumeric
 * account identifiers. Evaluate runs its checks in order and, on the first failure, stores a
 * specific code in _failureCode. DefaultFailureCode returns that field, so it must be read after
 * Evaluate on the same instance.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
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
	public class AccountNonAlphaNumericIdentifierFormatRule : ObjectRule<IAccount>
	{
		#region Fields

        /// <summary>
        /// Set by Evaluate and the helper on each failing path.
        /// </summary>
        private ValidationCodes _failureCode = ValidationCodes.InvalidAccountIdForDictionaryAccount;

        #endregion

        #region Overrides

        public override ValidationCodes DefaultFailureCode
		{
			get { return this._failureCode; }
		}

        #endregion

		#region Methods

        /// <summary>
        /// Compares the identifier's leading digit with the account type. For "1-0001" it parses 1,
        /// requires 1 to be a defined AccountType value, and requires the account's own type to
        /// equal it; any other outcome fails.
        /// </summary>
        private Boolean ValidAccountIdentifierType(AccountType accountType, String value)
        {
            Int32 identifierType;

            // Substring(0, 1) cannot go out of range here, because Evaluate calls this only after
            // the regex has confirmed a leading digit.
            if (Int32.TryParse(value.Substring(0, 1), out identifierType) == true)
            {
                if (Enum.IsDefined(typeof(AccountType), identifierType) == true)
                {
                    if (accountType == (AccountType)identifierType)
                        return true;
                }
            }

            this._failureCode = ValidationCodes.DictionaryIsAccountTypeForThisIdFormat;
            return false;
        }

		public override bool Evaluate(IScopedDictionary context, IAccount value)
		{
			//get the project from query
			var companyPreferences = context.GetCompanyPreferences(); 

			//if alphanumeric is turned on dont need to validate
			if (companyPreferences.UseAlphaAccountIdentifier == true)
				return true;

			// Null or empty identifiers are caught before the regex is used, since Regex.IsMatch
			// throws on null.
			if (String.IsNullOrEmpty(value.Identifier) == true)
			{
				this._failureCode = ValidationCodes.AccountIdentifierMandatoryForNonAlphaNumericIDAccountType;
				return false;
			}

			//define the regex
			Regex regex = new Regex(@"^[0-9]{1}-[0-9]{4}$");

			//check the account id matches the regex for non alpha
			if (regex.IsMatch(value.Identifier) == false)
			{
				// Sets the code explicitly because the field persists on the instance, so an
				// earlier failing call may have left a different code in it.
				this._failureCode = ValidationCodes.InvalidAccountIdForDictionaryAccount;
				return false;
			}

            //now check the formate against the account type
            return this.ValidAccountIdentifierType(value.AccountType, value.Identifier);
		}

		#endregion
	}
}
