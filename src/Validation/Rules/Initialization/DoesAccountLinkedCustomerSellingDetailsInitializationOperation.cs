/*
 * Runs a deferred database check that asks CustomerSellingDetailQueryRepository whether the
 * account given at construction is linked to customer selling details. Promise passes the
 * execution context from the scoped dictionary and returns the boolean unchanged.
 */
using System;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesAccountLinkedCustomerSellingDetailsInitializationOperation : DatabasePromiseInitializationOperation<CustomerSellingDetailQueryRepository, bool>
    {
        /// <summary>
        /// Only the constructor assigns this, and the private setter keeps it from being changed
        /// outside the class.
        /// </summary>
        private int AccountId { get; set; }

        public DoesAccountLinkedCustomerSellingDetailsInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.HasAccountLinkedCustomerSellingDetail(context.GetExecutionContext(), AccountId);
        }
    }
}
