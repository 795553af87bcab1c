/*
 * Fails with SetupMessageBodyRequired when a collection property has no elements, whatever the
 * element type.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules
{
    public class CollectionCannotBeEmptyRule<T> : PropertyRule<IEnumerable<T>>
    {
        public override ValidationCodes DefaultFailureCode => ValidationCodes.SetupMessageBodyRequired;

        public override bool Evaluate(IScopedDictionary context, IEnumerable<T> collection)
        {
            // Any stops at the first element, so a large sequence is not fully enumerated.
            return collection.Any();
        }
    }
}
