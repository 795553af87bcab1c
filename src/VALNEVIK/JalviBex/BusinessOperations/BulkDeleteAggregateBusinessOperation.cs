using System.Collections.Generic;
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes several aggregates at once when the tree runs.
    /// </summary>
    public class BulkDeleteAggregateBusinessOperation<T> : IBusinessOperation
    {
        public BulkDeleteAggregateBusinessOperation(IEnumerable<T> instances)
        {
            Instances = instances;
        }

        public IEnumerable<T> Instances { get; }
    }
}
