using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.Huxley.Extensions;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    /// <summary>
    /// When paying the ATO trust account from the ATO default account, a non-blank EFT code in
    /// Text01 must be a valid ATO EFT code.
    /// </summary>
    public class AtoEftCodeRule : DatabaseRule<ISAPICashPaymentEvent>
    {
        public override IEnumerable<IValidationInitializationOperation> GetInitializationOperations(ISAPICashPaymentEvent instance)
        {
            // A missing card id still queues the lookup with id 0; Evaluate passes such events
            // before reading the result.
            yield return new GetSupplierBankDetailsInitializationOperation(instance.CardId.GetValueOrDefault(), () => SetKey(instance.CardId));
        }

        public override ValidationCodes DefaultFailureCode => ValidationCodes.AtoEftCodeBlank;

        public override bool Evaluate(IScopedDictionary context, ISAPICashPaymentEvent cashPaymentEvent)
        {
            // Each early return below passes the rule whenever a needed piece of data is missing,
            // so only fully resolved ATO supplier payments can fail.
            if (context.GetComplianceRegion() != ComplianceRegion.AU)
            {//If not AU region, ignore rule.
                return true;
            }

            // A blank or whitespace EFT code always passes; this rule only rejects a bad code,
            // never a missing one.
            if (string.IsNullOrWhiteSpace(cashPaymentEvent.Text01))
            { //Only need to check if EFT is non-empty
                return true;
            }

            if (!cashPaymentEvent.AccountId.HasValue)
            {//if Account Id is empty, ignore rule.
                return true;
            }

            var settings = context
                .GetDefaultAccountSettingByType<IDefaultAccountSettingValidationProjection>(DefaultAccountSettingType.ATO);
            // only check if it's the ATO account getting paid
            if (settings == null)
            {//ATO integration not configured
                return true;
            }

            // Only payments from the account set as the ATO default account are checked.
            if (cashPaymentEvent.AccountId.Value != settings.AccountId)
            {//If account Id is not ATO account, ignore rule
                return true;
            }

            if (!cashPaymentEvent.CardId.HasValue)
            {//If Card Id is empty, ignore rule
                return true;
            }

            var cardProjection = context.GetCardById<ICardValidationProjection>(cashPaymentEvent.CardId);
            if (cardProjection == null)
            {//Card pass in is not valid
                return true;
            }

            // Only supplier cards can receive EFT payments, so other card types pass.
            if (cardProjection.Type != CardType.Supplier)
            {//only supplier type is able to make EFT payment
                return true;
            }

            // Reads the bank details stored by the initialization operation under this rule's key;
            // a missing entry yields null rather than an error.
            var supplierBanking = context.GetScopedValue<string, ISupplierBankingProjection>(Key, notFoundReturnsNull: true);
            if (supplierBanking == null)
            {//need bank details to check for the ATO trust account
                return true;
            }

            // if paying the ATO trust account, the EFT code must be valid
            return !ATOUtility.IsValidATOTrustAccount(supplierBanking.BankNumber, supplierBanking.AccountNumber)
                    || ATOUtility.IsValidATOEFTCode(cashPaymentEvent.Text01);
        }
    }
}
