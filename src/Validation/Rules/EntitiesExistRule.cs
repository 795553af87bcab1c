/*
 * Base rule that passes a collection of ids only when each id is a key in a scoped dictionary of
 * entities. Each subclass chooses which scoped set is loaded by passing it to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.JalviBex.QueryRepository;
using VALNEVIK.JalviBex.QueryRepository.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Projections;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public abstract class EntitiesExistRule<TProjection> : PropertyRule<IEnumerable<int>>
        where TProjection : class, IProjection
    {
        private readonly ScopedValues _scopedValue;
        protected EntitiesExistRule(ScopedValues scopedValue)
        {
            _scopedValue = scopedValue;
        }

        public override ValidationCodes DefaultFailureCode
        {
            get { return ValidationCodes.JalviBex_PropertyInvalid; }
        }

        public override bool Evaluate(IScopedDictionary context, IEnumerable<int> entityIds)
        {
            if (entityIds == null)
            {
                return true;
            }

            // A null or empty collection passes without loading the entity set.
            if (!entityIds.Any())
            {
                return true;
            }

            var projectionDictionary = context.GetAll<int, TProjection, TProjection>(_scopedValue);

            var allIds = projectionDictionary.Keys;

            // This is a set difference: ids 1, 2 and 7 checked against keys 1, 2 and 3 leave 7, so
            // the rule fails. Duplicate ids make no difference to the result.
            return !entityIds.Except(allIds).Any();
        }
    }
}
