using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the balance rows of the given accounts.
    /// </summary>
    public class AccountBalanceDeleteByAccountAggregateBusinessOperation : IBusinessOperation
    {
        public AccountBalanceDeleteByAccountAggregateBusinessOperation(int[] accountIds)
        {
            AccountIds = accountIds;
        }

        public int[] AccountIds { get; }
    }
}
