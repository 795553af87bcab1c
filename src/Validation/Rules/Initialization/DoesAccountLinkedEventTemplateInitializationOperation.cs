/*
 * Runs a deferred database check on one account against business event templates of cash refund,
 * standard cash and journal transaction types. The constructor fixes the account id, and the base
 * class is built from the key factory and supplies Repository. Promise builds the type list on
 * each call and returns the repository's boolean unchanged.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesAccountLinkedEventTemplateInitializationOperation : DatabasePromiseInitializationOperation<BusinessEventTemplateQueryRepository, bool>
    {
        private int AccountId { get; }

        public DoesAccountLinkedEventTemplateInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            // Holds six types, a superset of the two refund types in
            // DoesAccountLinkedCashTemplateInitializationOperation. Both foreign and base-currency
            // journal transaction templates are included.
            var businessEventTemplateType = new List<BusinessEventTemplateType>
            {
               BusinessEventTemplateType.CashPayment_Refund,
               BusinessEventTemplateType.CashReceipt_Refund,
               BusinessEventTemplateType.CashPayment_Standard,
               BusinessEventTemplateType.CashReceipt_Standard,
               BusinessEventTemplateType.JournalTransactionForeign,
               BusinessEventTemplateType.JournalTransaction
            };

            // All six types go to the repository in one query rather than one query per type.
            return Repository.AreThereAnyLinkedBusinessTemplateTypeForAccount(context.GetExecutionContext(), AccountId, businessEventTemplateType);
        }
    }
}
