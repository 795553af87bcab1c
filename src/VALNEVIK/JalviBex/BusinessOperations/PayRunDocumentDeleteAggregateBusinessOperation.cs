using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the saved draft pay run with the given id when the tree runs.
    /// </summary>
    public class PayRunDocumentDeleteAggregateBusinessOperation : IBusinessOperation
    {
        public PayRunDocumentDeleteAggregateBusinessOperation(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
