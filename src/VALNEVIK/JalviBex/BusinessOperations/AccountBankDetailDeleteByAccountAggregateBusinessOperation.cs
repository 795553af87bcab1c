using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the bank details stored with the given accounts.
    /// </summary>
    public class AccountBankDetailDeleteByAccountAggregateBusinessOperation : IBusinessOperation
    {
        public AccountBankDetailDeleteByAccountAggregateBusinessOperation(int[] accountIds)
        {
            AccountIds = accountIds;
        }

        public int[] AccountIds { get; }
    }
}
