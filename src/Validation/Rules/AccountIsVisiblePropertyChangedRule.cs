/*
 * Decides whether an existing account's IsVisible value may change, comparing it with the stored
 * projection from the context and picking a specific failure code for each case. New accounts
 * pass. A missing stored copy blocks the change. Once the stored copy is found, an unchanged flag
 * passes, while a header account, or the account named by the default city council account item
 * setting, blocks the change.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class AccountIsVisiblePropertyChangedRule : ObjectRule<IAccount>
    {
        /// <summary>
        /// Set on each failing path to that path's code; it holds the enum default until a failure
        /// and is not reset on a pass.
        /// </summary>
        ValidationCodes _defaultFailureCode;

        public override ValidationCodes DefaultFailureCode
        {
            get { return _defaultFailureCode; }
        }
		       
        public override bool Evaluate(IScopedDictionary context, IAccount value)
        {
            var itemValue = value as ISAPIAccount;

            // The stored copy is fetched before the IsNew check, so the lookup also happens for
            // new accounts, whose result is then unused.
            var originalAccount = context.GetAccountById<IAccountProjection>(itemValue.Id);
            if (itemValue.IsNew) return true;
            if (originalAccount == null)
            {
                _defaultFailureCode = ValidationCodes.P_TMC_UnableToVerifyIfAccountVisibilityCanBeUpdated;
                return false;
            }

            //Same value - Ignore
            if (originalAccount.IsVisible == value.IsVisible) return true;

            //If Account is header and trying to update is visible flag not allow - Header accounts can't be changed
            if (value.IsHeader)
            {
                _defaultFailureCode = ValidationCodes.P_TMC_AccountIsVisibleCanNotBeChanged;
                return false;
            }

            //Get Default Account Settings
            var defaultAccountSetting = context.GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(DefaultAccountSettingType.DefaultCityCouncilAccountItem);
            // When no such setting exists the change passes. Otherwise only the account whose Id
            // matches the setting's AccountId is blocked.
            if (defaultAccountSetting != null && (defaultAccountSetting.AccountId == itemValue.Id))
            {
                _defaultFailureCode = ValidationCodes.P_TMC_AccountIsVisibleLinkedToCityCouncil;
                return false;
            }

            return true;
        }
    }
}
