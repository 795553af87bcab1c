using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes a stored account bank detail.
    /// </summary>
    public class AccountBankDetailDeleteAggregateBusinessOperation : IBusinessOperation
    {
        public AccountBankDetailDeleteAggregateBusinessOperation(int recordId)
        {
            RecordId = recordId;
        }

        public int RecordId { get; }
    }
}
