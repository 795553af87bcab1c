/*
 * Runs a deferred database check that asks BusinessEventQueryRepository whether events or event
 * lines of the purchase or sale type are linked to the account given at construction. The class is
 * internal, so only this assembly can create it. Promise returns the repository's boolean
 * unchanged.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    internal class DoesAccountLinkedSaleOrPurchaseEventInitializationOperation : DatabasePromiseInitializationOperation<BusinessEventQueryRepository, bool>
    {
        private int AccountId { get; }

        public DoesAccountLinkedSaleOrPurchaseEventInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            // Both types are sent in one list, so one query covers purchases and sales together.
            var businessEventType = new List<BusinessEventOfType>
            {
                BusinessEventOfType.Purchase,
                BusinessEventOfType.Sale
            };

            // The execution context comes from the scoped dictionary each time Promise runs.
            return Repository.DoesEventOrEventLineLinkedAccount(context.GetExecutionContext(),AccountId,businessEventType);
        }
    }
}
