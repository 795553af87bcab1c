/*
 * Defers loading one superannuation fund by id. The stored Lazy calls
 * SuperannuationFundQueryRepository.GetById on first read, and later reads share the same returned
 * object.
 */
using System;

using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class GetSuperannuationFundInitializationOperation : DatabasePromiseInitializationOperation<SuperannuationFundQueryRepository, ISAPISuperannuationFund>
	{
        public GetSuperannuationFundInitializationOperation(int superFundId, Func<string> keyFactory) 
            : base(keyFactory)
		{
            SuperFundId = superFundId;
		}

        public int SuperFundId { get; private set; }

        /// <summary>
        /// Whatever GetById returns, including null, becomes the stored value.
        /// </summary>
        protected override ISAPISuperannuationFund Promise(IScopedDictionary context)
        {
            return Repository.GetById(context.GetExecutionContext(), SuperFundId);
        }
	}
}
