/*
 * Blocks changing the subtype of an existing account that is a default account setting. New
 * accounts and unchanged subtypes pass.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Database.Utilities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.General;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountSubtypeChangeOnLinkedRule : ObjectRule<IAccount>
    {
        #region Overrides

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.AccountIsLinkedAndTypeChangeNotAllowed; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The cast to ISAPIAccount gives access to IsNew and TrackedSubType, and throws if the
        /// account does not implement that interface.
        /// </summary>
        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            //grab it off the param
            var newAccount = (ISAPIAccount)value;

            // New accounts pass before the tracked subtype is read.
            if (newAccount.IsNew)
                return true;

            // Account subtype was not changed, exit
            if (value.SubType == (SubAccountType)newAccount.TrackedSubType)
                return true;

            // Get default account settings with the same id
            var isDefaultAccountSetting = context.IsDefaultAccountSetting(value.Id);

            // Fails whenever the subtype changed and the account id appears among the default
            // account settings, whatever the setting type. For example, any setting linked to the
            // account blocks any subtype change.
            return !isDefaultAccountSetting;
        }

        #endregion

    }
}
