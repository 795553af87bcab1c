/*
 * Registers a lazy flag from
 * SuperannuationFundQueryRepository.AnySuperannuationFundescriptionExists. It is evaluated on
 * first read with the fund's description and its own record id.
 */
using System;

using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public class DoesSuperannuationFundDescriptionExistInitializationOperation : DatabasePromiseInitializationOperation<SuperannuationFundQueryRepository, bool>
    {
        public DoesSuperannuationFundDescriptionExistInitializationOperation(ISuperannuationFund superFund, Func<string> keyFactory)
            : base(keyFactory)
        {
            // Throws at construction, so a null fund never reaches the property reads or the
            // deferred query.
            if (superFund == null)
            {
                throw new ArgumentNullException("SuperannuationFund");
            }
            // Both values are copied now, so edits to the fund after construction are not seen by
            // the query.
            Description = superFund.Description;
            RecordId = superFund.Id;
        }

        public string Description { get; private set; }
        public int RecordId { get; private set; }

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AnySuperannuationFundescriptionExists(context.GetExecutionContext(), RecordId, Description);
        }
    }
}
