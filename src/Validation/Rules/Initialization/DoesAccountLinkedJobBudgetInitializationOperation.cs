/*
 * Defers JobBudgetsQueryRepository.HasAccountLinkedJobBudget for a single account behind a Lazy
 * stored in the scoped dictionary. No query runs unless something reads the flag.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesAccountLinkedJobBudgetInitializationOperation : DatabasePromiseInitializationOperation<JobBudgetsQueryRepository, bool>
	{
        /// <summary>
        /// Set once in the constructor; later reads of the lazy value use this id.
        /// </summary>
        private int AccountId { get; set; }

        public DoesAccountLinkedJobBudgetInitializationOperation(int accountId, Func<string> keyFactory) : base(keyFactory)
		{
            AccountId = accountId;
		}

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.HasAccountLinkedJobBudget(context.GetExecutionContext(), AccountId);
        }
	}
}
