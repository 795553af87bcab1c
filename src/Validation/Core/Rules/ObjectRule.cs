/*
 * Object-level rule bases, one without parameters and one with a single parameter.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.Rules
{
    public abstract class ObjectRule<TInstance> : Rule<TInstance>
    {
        /// <summary>
        /// Defaults to no parameters; subclasses override it to derive them from the context and
        /// instance.
        /// </summary>
        public virtual IEnumerable<object> Parameters(IScopedDictionary context,
            TInstance instance) => Enumerable.Empty<object>();
    }

    public abstract class ObjectRule<TInstance, TParameter1> : Rule<TInstance, TParameter1>
    {
    }
}
