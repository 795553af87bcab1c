/*
 * Fails when a line's account id is the account set as the company's default Payables account.
 * Null and zero ids pass. A missing Payables default setting also passes, as does a setting with
 * no account, so the rule can fail only when both ids are real and equal.
 */
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    #region Using Directives

    #endregion

    public class FinanceLinePayableLinkAccountUsedRule : PropertyRule<int?>
    {
        #region Fields

        #endregion

        #region Constructors

        #endregion

        #region Properties

        public override ValidationCodes DefaultFailureCode
        {
            get
            {
                return ValidationCodes.FinanceLine_PayableCardLinkAccountUsed;
            }
        }

        #endregion

        #region Methods

        public override bool Evaluate(IScopedDictionary context, int? accountId)
        {
            if (!accountId.HasValue)
            {
                return true;
            }
            // 0 is treated like no account and passes before the default setting is read.
            if (accountId.Value == 0)
            {
                return true;
            }

            // Only the Payables setting is consulted. FinanceLineReceivableLinkAccountUsedRule
            // does the same for Receivables.
            var defaultAccountSetting = context.GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(DefaultAccountSettingType.Payables);

            if (defaultAccountSetting == null)
            {
                return true;
            }

            if (!defaultAccountSetting.AccountId.HasValue)
            {
                return true;
            }

            // Example: with default Payables account 12, a line account of 12 falls through to
            // fail, and 13 passes.
            if (defaultAccountSetting.AccountId.Value != accountId.Value)
            {
                return true;
            }

            // Reached only when the line uses the Payables default account itself.
            return false;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
