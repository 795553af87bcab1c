/*
 * Runs a deferred database check that asks AccountBudgetQueryRepository, through
 * IsAccountHasAnyAmount, about budget amounts for the account given at construction. Promise
 * returns the boolean unchanged.
 */
using System;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesHasNonZeroBudgetExistInitializationOperation : DatabasePromiseInitializationOperation<AccountBudgetQueryRepository, bool>
    {
        /// <summary>
        /// Only the constructor assigns this, and the private setter keeps it from being changed
        /// outside the class.
        /// </summary>
        private int AccountId { get; set; }

        public DoesHasNonZeroBudgetExistInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
        {
            AccountId = accountId;
        }

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.IsAccountHasAnyAmount(context.GetExecutionContext(), AccountId);
        }
    }
}
