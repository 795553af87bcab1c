/*
 * Runs a deferred database check on one account against purchase order line templates of six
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
    public class DoesAccountLinkedPurchaseOrderTemplateInitializationOperation : DatabasePromiseInitializationOperation<PurchaseOrderLineTemplateQueryRepository, bool>
    {
        private int AccountId { get; }

        public DoesAccountLinkedPurchaseOrderTemplateInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            // The list holds the changing, new, final and partial cancellation, partial final, and
            // partial receiving without invoice types. The purchase quote check uses an expired
            // type in place of partial receiving.
            var dataTemplateType = new List<PurchaseOrderLineTemplateType>
           {
               PurchaseOrderLineTemplateType.Purchase_Changing,
               PurchaseOrderLineTemplateType.Purchase_New,
               PurchaseOrderLineTemplateType.Purchase_FinalCancellation,
               PurchaseOrderLineTemplateType.Purchase_PartialCancellation,
               PurchaseOrderLineTemplateType.Purchase_PartialFinal,
               PurchaseOrderLineTemplateType.Purchase_PartialReceivingNoInvoice
           };
            // The account id and all listed types go to the repository together in one call.
            return Repository.HasLinkedAccount(context.GetExecutionContext(), AccountId, dataTemplateType);
        }
    }
}
