/*
 * Carries the ids of banking details records to delete, as an immutable message; the array
 * reference is stored as passed, not copied.
 */
using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the given banking details.
    /// </summary>
    public class BankingDetailsDeleteByIdAggregateBusinessOperation : IBusinessOperation
    {
        public BankingDetailsDeleteByIdAggregateBusinessOperation(int[] bankingDetailsIds)
        {
            BankingDetailsIds = bankingDetailsIds;
        }

        public int[] BankingDetailsIds { get; }
    }
}
