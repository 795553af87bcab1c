/*
 * Object rule that also yields validation initialization operations for a given instance;
 * ValidationOperation asks such rules for them.
 */
using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.BusinessComponent.Utilities;
using VALNEVIK.Huxley.Utilities.API;
using System.Collections.Generic;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules
{
    public abstract class DatabaseRule<TInstance> : ObjectRule<TInstance>
    {
        public abstract IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TInstance instance);
    }
}
