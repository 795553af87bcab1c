/*
 * Fails when a line's account id is the account set as the company's default Receivables account.
 * Null and zero ids pass. A missing Receivables default setting also passes, as does a setting
 * with no account, so the rule can fail only when both ids are real and equal.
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

    public class FinanceLineReceivableLinkAccountUsedRule : PropertyRule<int?>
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
                return ValidationCodes.FinanceLine_ReceivableCardLinkAccountUsed;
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

            // Only the Receivables setting is consulted. FinanceLinePayableLinkAccountUsedRule
            // does the same for Payables.
            var defaultAccountSetting = context.GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(DefaultAccountSettingType.Receivables);
            if (defaultAccountSetting == null)
            {
                return true;
            }

            if (!defaultAccountSetting.AccountId.HasValue)
            {
                return true;
            }

            // Example: with default Receivables account 20, a line account of 20 falls through to
            // fail, and 21 passes.
            if (defaultAccountSetting.AccountId.Value != accountId.Value)
            {
                return true;
            }

            // Reached only when the line uses the Receivables default account itself.
            return false;
        }

        #endregion

        #region Private Methods

        #endregion
    }
}
