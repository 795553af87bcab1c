/*
 * Base for operations that put a deferred database result into the scoped dictionary. Initialize
 * stores a Lazy<TPromise> under the key from KeyFactory. The subclass's Promise runs against the
 * repository only when that value is first read.
 */
using System;

using VALNEVIK.Huxley.API.Operations;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Rules.Initialization
{
    public abstract class DatabasePromiseInitializationOperation<TRepository, TPromise> : IValidationInitializationOperation
        where TRepository : class, new()
    {
        private TRepository _repository;
        protected abstract TPromise Promise(IScopedDictionary context);

        protected DatabasePromiseInitializationOperation(Func<string> keyFactory)
        {
            KeyFactory = keyFactory;
        }

        protected Func<string> KeyFactory { get; set; }

        protected virtual TRepository Repository { get { return _repository ?? (_repository = new TRepository()); } }
        public virtual void Initialize(IScopedDictionary context)
        {
            // Capturing context ties the deferred query to this dictionary. Lazy runs it at most
            // once and caches the result, or the exception.
            Func<TPromise> promise = () => Promise(context);
            context.SetScopedValue(KeyFactory(), new Lazy<TPromise>(promise));
        }
    }
}
