using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Client;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API.Database.Utilities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Utilities.General;


namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// Stops a saved bank account from changing subtype while it is used as one of the listed
    /// default account settings.
    /// </summary>
    public class AccountSubtypeChangeOnLinkedBankRule : ObjectRule<IAccount>
    {
        /// <summary>
        /// Left at the enum default until Evaluate fails, then holds the code for the setting type
        /// found.
        /// </summary>
        private ValidationCodes _defaultFailureCode;
        
        #region Overrides

        public override ValidationCodes DefaultFailureCode
        {
            get { return _defaultFailureCode; }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var newAccount = (ISAPIAccount)value;

            // A new account has no saved subtype to compare, so it always passes.
            if (newAccount.IsNew)
                return true;

            // Account subtype was not changed, exit
            if (value.SubType == newAccount.TrackedSubType.Value)
                return true;

            // Only validate if original account is set as a bank
            if ((SubAccountType)newAccount.TrackedSubType != SubAccountType.Bank)
                return true;
            
            // Get default account settings with the same id
            var defaultBankSettingsWithMatchingIds = context.GetDefaultAccountSettingsById(newAccount.Id).ToList();
            
            // We don't care if there isn't any/ if its part of an account
            if (defaultBankSettingsWithMatchingIds.IsEmpty())
                return true;

            // Setting types missing from this map do not block the change.
            var defaultBankSettingTypesDictionary = new Dictionary<DefaultAccountSettingType, ValidationCodes>
            {
                {DefaultAccountSettingType.Invoice, ValidationCodes.AccountSubtypeChangeFailedDueDefaultInvoicing},
                {DefaultAccountSettingType.Bill, ValidationCodes.AccountSubtypeChangeFailedDueDefaultBilling},
                {DefaultAccountSettingType.Tax, ValidationCodes.AccountSubtypeChangeFailedDueDefaultTax},
                {DefaultAccountSettingType.GSTReportingMethodAccount, ValidationCodes.AccountSubtypeChangeFailedDueDefaultAccrual},
                {DefaultAccountSettingType.BillPaySendingAccount, ValidationCodes.AccountSubtypeChangeFailedDueDefaultBillPayment},
                {DefaultAccountSettingType.InvoicePaySendingAccount, ValidationCodes.AccountSubtypeChangeFailedDueDefaultInvoicePayment}
            };

            // Look up the setting type of each matching setting in the common setting types dictionary
            ValidationCodes failureCode;
            // Every matching setting is examined; the first one of a mapped type decides the
            // failure code.
            foreach (var defaultBankSetting in defaultBankSettingsWithMatchingIds)
            {
                if (defaultBankSettingTypesDictionary.TryGetValue(defaultBankSetting.SettingType, out failureCode))
                {
                    _defaultFailureCode = failureCode;
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
