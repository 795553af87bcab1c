/*
 * Registers a lazily evaluated flag for one account. On first read the flag comes from
 * PayrollCategoryQueryRepository.HasLinkedPayrollCategory, using the execution context taken from
 * the scoped dictionary.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class AccountLinkedToPayrollCategoryInitializationOperation : DatabasePromiseInitializationOperation<PayrollCategoryQueryRepository, bool>
	{
        /// <summary>
        /// Captured at construction and used unchanged whenever the lazy value is first read.
        /// </summary>
        private int AccountId { get; set; }

        public AccountLinkedToPayrollCategoryInitializationOperation(int accountId, Func<string> keyFactory)
            : base(keyFactory)
		{
            AccountId = accountId;
		}

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.HasLinkedPayrollCategory(context.GetExecutionContext(), AccountId);
        }
	}
}
