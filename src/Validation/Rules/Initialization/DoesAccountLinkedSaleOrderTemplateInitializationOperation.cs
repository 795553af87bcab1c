/*
 * Runs a deferred database check on one account against sale order line templates of seven types.
 * The constructor fixes the account id, and the base class is built from the key factory and
 * supplies Repository. Promise builds the type list on each call, passes it with the execution
 * context to HasLinkedAccount, and returns the boolean unchanged.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.QueryRepository;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesAccountLinkedSaleOrderTemplateInitializationOperation : DatabasePromiseInitializationOperation<SaleOrderLineTemplateQueryRepository, bool>
    {
        private int AccountId { get; }

        public DoesAccountLinkedSaleOrderTemplateInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            // Besides the six change, new, cancellation, partial final and shipping types, this
            // list includes OpeningBalance_SaleOrder. That extra type is not in the sale quote
            // check.
            var dataTemplateType = new List<SaleOrderLineTemplateType>
            {
                SaleOrderLineTemplateType.Sale_Changing,
                SaleOrderLineTemplateType.Sale_New,
                SaleOrderLineTemplateType.Sale_FinalCancellation,
                SaleOrderLineTemplateType.Sale_PartialCancellation,
                SaleOrderLineTemplateType.Sale_PartialFinal,
                SaleOrderLineTemplateType.Sale_PartialShippingNoInvoice,
                SaleOrderLineTemplateType.OpeningBalance_SaleOrder
            };
           // The account id and all seven types go to the repository together in one call.
           return Repository.HasLinkedAccount(context.GetExecutionContext(), AccountId, dataTemplateType);
        }
    }
}
