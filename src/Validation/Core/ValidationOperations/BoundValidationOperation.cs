/*
 * Pairs one validation operation with the single instance it checks, so callers can get its
 * initialization steps and its result without passing the instance again. Both members forward to
 * the wrapped operation with the stored instance, and each read of InitializationOperations calls
 * GetInitializationOperations anew.
 */
namespace VALNEVIK.JalviBex.BusinessLayer.Validation.Core.ValidationOperations
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Operations;
    using VALNEVIK.Huxley.Utilities.API;
    using System.Collections.Generic;

    public class BoundValidationOperation<TInstance> : IBoundValidationOperation<TInstance>
    {
        /// <summary>
        /// Neither argument is checked here; a null operation only fails once a member is used.
        /// </summary>
        public BoundValidationOperation(IValidationOperation<TInstance> validationOperation, TInstance instance)
        {
            this.ValidationOperation = validationOperation;
            this.Instance = instance;
        }

        public IEnumerable<IValidationInitializationOperation> InitializationOperations
        {
            get { return this.ValidationOperation.GetInitializationOperations(this.Instance); }
        }

        public IValidationResult Evaluate(IScopedDictionary context)
        {
            return this.ValidationOperation.BuildValidationResult(context, this.Instance);
        }

        public IValidationOperation<TInstance> ValidationOperation { get; private set; }

        public TInstance Instance { get; private set; }
    }
}
