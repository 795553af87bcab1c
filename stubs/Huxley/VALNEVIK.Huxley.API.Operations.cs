// Stand-in for the platform's operation and validation-operation interfaces (VALNEVIK.Huxley.API.Operations).
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Utilities.API;

namespace VALNEVIK.Huxley.API.Operations
{
    /// <summary>A node of a business operation tree.</summary>
    public interface IBusinessOperation
    {
    }

    public interface IValidationInitializationOperation
    {
        void Initialize(IScopedDictionary context);
    }

    public interface IValidationOperationSummary
    {
        string Name { get; }
        string PropertyName { get; }
        IEnumerable<object> Parameters { get; }
    }

    public interface IValidationOperation : IValidationOperationSummary
    {
    }

    public interface IValidationOperation<TInstance> : IValidationOperation
    {
        IEnumerable<IValidationInitializationOperation> GetInitializationOperations(TInstance instance);
        IValidationResult BuildValidationResult(IScopedDictionary context, TInstance instance);
    }

    public interface IBoundValidationOperation
    {
        IEnumerable<IValidationInitializationOperation> InitializationOperations { get; }
        IValidationResult Evaluate(IScopedDictionary context);
    }

    public interface IBoundValidationOperation<TInstance> : IBoundValidationOperation
    {
        IValidationOperation<TInstance> ValidationOperation { get; }
    }

    public interface IValidationOperationContainer<TInstance>
    {
        IEnumerable<IValidationOperation<TInstance>> ValidationOperations { get; }
    }
}
