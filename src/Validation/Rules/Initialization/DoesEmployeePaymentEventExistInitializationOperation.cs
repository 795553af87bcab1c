/*
 * Stores a lazy flag for one event id. It is computed on first read by
 * BusinessEventQueryRepository.DoesEventExist, with the execution context from the scoped
 * dictionary.
 */
using System;

using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesEmployeePaymentEventExistInitializationOperation : DatabasePromiseInitializationOperation<BusinessEventQueryRepository, bool>
	{
        public DoesEmployeePaymentEventExistInitializationOperation(int eventId, Func<string> keyFactory) 
            : base(keyFactory)
		{
            EventId = eventId;
		}

        /// <summary>
        /// Set only by the constructor; the query reads it when the lazy value is evaluated.
        /// </summary>
        public int EventId { get; private set; }

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.DoesEventExist(context.GetExecutionContext(),EventId);
        }
	}
}
