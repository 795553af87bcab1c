/*
 * Registers a lazy flag from CategoryQueryRepository.AnyCategoryIdentifierExists. On first read it
 * queries with the category's own record id and its identifier.
 */
using System;
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Utilities.API;
using VALNEVIK.JalviBex.QueryRepository.Repositories;
using VALNEVIK.JalviBex.QueryRepository.Utilities;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
	public class DoesCategoryIdentifierExistInitializationOperation : DatabasePromiseInitializationOperation<CategoryQueryRepository, bool>
	{
        public DoesCategoryIdentifierExistInitializationOperation(ISAPICategory category, Func<string> keyFactory) 
            : base(keyFactory)
		{
            // Gives an ArgumentNullException that names the parameter, instead of a
            // NullReferenceException from the property reads below.
            if (category == null)
            {
                throw new ArgumentNullException("category");
            }
            // Both values are read now, so changes made to the category after construction do not
            // reach the query.
            Identifier = category.Identifier;
            RecordId = category.Id;
		}

        public string Identifier { get; private set; }
        public int RecordId { get; private set; }

        protected override bool Promise(IScopedDictionary context)
        {
            return Repository.AnyCategoryIdentifierExists(context.GetExecutionContext(), RecordId, Identifier);
        }
	}
}
