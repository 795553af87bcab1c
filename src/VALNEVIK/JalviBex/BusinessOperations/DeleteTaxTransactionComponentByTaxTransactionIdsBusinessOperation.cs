using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the components of the given tax transactions.
    /// </summary>
    public class DeleteTaxTransactionComponentByTaxTransactionIdsBusinessOperation : IBusinessOperation
    {
        public DeleteTaxTransactionComponentByTaxTransactionIdsBusinessOperation(int[] taxTransactionIds)
        {
            TaxTransactionIds = taxTransactionIds;
        }

        public int[] TaxTransactionIds { get; }
    }
}
