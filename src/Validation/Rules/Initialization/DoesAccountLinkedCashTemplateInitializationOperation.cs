/*
 * Runs a deferred database check on one account against business event templates of the two cash
 * refund types. The base class is built from the key factory and supplies Repository. Promise
 * builds the type list and returns the repository's yes/no answer unchanged.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesAccountLinkedCashTemplateInitializationOperation : DatabasePromiseInitializationOperation<BusinessEventTemplateQueryRepository, bool>
    {
        private int AccountId { get; }

        public DoesAccountLinkedCashTemplateInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
           // Only the two refund types are sent here.
           // DoesAccountLinkedEventTemplateInitializationOperation sends these two plus the
           // standard cash and journal types.
           var businessEventTemplateType = new List<BusinessEventTemplateType>
           {
               BusinessEventTemplateType.CashPayment_Refund,
               BusinessEventTemplateType.CashReceipt_Refund,               
           };           
            // AccountId is the value fixed at construction. The execution context is taken from
            // the scoped dictionary on each call.
            return Repository.AreThereAnyLinkedBusinessTemplateTypeForAccount(context.GetExecutionContext(), AccountId, businessEventTemplateType);
        }
    }
}
