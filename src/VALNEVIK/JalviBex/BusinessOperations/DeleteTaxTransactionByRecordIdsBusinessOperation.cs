using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the tax transactions with the given ids.
    /// </summary>
    public class DeleteTaxTransactionByRecordIdsBusinessOperation : IBusinessOperation
    {
        public DeleteTaxTransactionByRecordIdsBusinessOperation(int[] taxTransactionIds)
        {
            TaxTransactionIds = taxTransactionIds;
        }

        public int[] TaxTransactionIds { get; }
    }
}
