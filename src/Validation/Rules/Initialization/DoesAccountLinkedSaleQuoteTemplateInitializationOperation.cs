/*
 * Runs a deferred database check on one account against sale quote line templates of seven types.
 * The constructor fixes the account id, and the base class is built from the key factory and
 * supplies Repository. Promise builds the type list on each call, passes it with the execution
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
    public class DoesAccountLinkedSaleQuoteTemplateInitializationOperation : DatabasePromiseInitializationOperation<SaleQuoteLineTemplateQueryRepository, bool>
    {
        private int AccountId { get; }

        public DoesAccountLinkedSaleQuoteTemplateInitializationOperation( int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            // This list includes partial shipping, partial receiving and expired types, but has no
            // opening-balance type, unlike the sale order check.
            var dataTemplateType = new List<SaleQuoteLineTemplateType>
           {
               SaleQuoteLineTemplateType.Sale_Changing,
               SaleQuoteLineTemplateType.Sale_New,
               SaleQuoteLineTemplateType.Sale_FinalCancellation,
               SaleQuoteLineTemplateType.Sale_PartialCancellation,
               SaleQuoteLineTemplateType.Sale_PartialShipping,
               SaleQuoteLineTemplateType.Sale_PartialReceiving,
               SaleQuoteLineTemplateType.Sale_Expired
           };
            // The account id and all seven types go to the repository together in one call.
            return Repository.HasLinkedAccount(context.GetExecutionContext(), AccountId, dataTemplateType);
        }
    }
}
