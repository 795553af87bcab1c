using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes an aggregate when the tree runs.
    /// </summary>
    public class DeleteAggregateBusinessOperation<T> : IBusinessOperation
    {
        public DeleteAggregateBusinessOperation(T instance)
        {
            Instance = instance;
        }

        public T Instance { get; }
    }
}
