using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Saves an aggregate (insert or update) when the tree runs.
    /// </summary>
    public class SaveAggregateBusinessOperation<T> : IBusinessOperation
    {
        public SaveAggregateBusinessOperation(T instance)
        {
            Instance = instance;
        }

        public T Instance { get; }
    }
}
