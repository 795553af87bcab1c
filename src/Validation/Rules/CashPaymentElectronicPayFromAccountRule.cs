/*
 * Stops a cash payment that has electronic payment lines from using, as its pay-from account, the
 * company's default electronic payment account.
 */
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Outputs.Projections;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.ApplicationServices.Container.Validation;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CashPaymentElectronicPayFromAccountRule : ObjectRule<ISAPICashPaymentEvent>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.InvalidElectronicPaymentAccount;

        public override bool Evaluate(IScopedDictionary context, ISAPICashPaymentEvent cpe)
        {
            // Events with no electronic payment lines pass without loading any settings.
            if (!cpe.Lines.OfType<ISAPICashPaymentEventElectronicPaymentLine>().Any()) return true;

            var electronicPayDefaultSetting = context.GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(
                DefaultAccountSettingType.ElectronicPayment);
            // With no default electronic payment setting configured there is nothing to compare
            // against, so the event passes; a null pay-from account also passes.
            if (electronicPayDefaultSetting == null) return true;

            if (cpe.AccountId == null) return true;

            // Fails only on an exact id match, e.g. a default account 42 and a payment from
            // account 42; account 43 passes.
            return electronicPayDefaultSetting.AccountId != cpe.AccountId;
        }
    }
}
