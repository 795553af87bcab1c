/*
 * Runs a deferred database check on one account against purchase quote line templates of six
 * types. The constructor fixes the account id, and the base class is built from the key factory
 * and supplies Repository. Promise builds the type list on each call, passes it with the execution
 * context to HasLinkedAccount, and returns the boolean unchanged.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesAccountLinkedPurchaseQuoteTemplateInitializationOperation : DatabasePromiseInitializationOperation<PurchaseQuoteLineTemplateQueryRepository, bool>
    {
        private int AccountId { get; }

        public DoesAccountLinkedPurchaseQuoteTemplateInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            // This list includes Purchase_Expired but not a receiving-without-invoice type. That
            // differs from the purchase order check, which uses its own
            // PurchaseOrderLineTemplateType enum.
            var dataTemplateType = new List<PurchaseQuoteLineTemplateType>
           {
               PurchaseQuoteLineTemplateType.Purchase_Changing,
               PurchaseQuoteLineTemplateType.Purchase_New,
               PurchaseQuoteLineTemplateType.Purchase_FinalCancellation,
               PurchaseQuoteLineTemplateType.Purchase_PartialCancellation,
               PurchaseQuoteLineTemplateType.Purchase_Expired,
               PurchaseQuoteLineTemplateType.Purchase_PartialFinal
           };
            // The account id and all six types go to the repository together in one call.
            return Repository.HasLinkedAccount(context.GetExecutionContext(), AccountId, dataTemplateType);
        }
    }
}
