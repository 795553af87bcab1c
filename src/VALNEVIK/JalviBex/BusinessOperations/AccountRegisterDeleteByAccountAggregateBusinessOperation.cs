using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the register rows of the given accounts.
    /// </summary>
    public class AccountRegisterDeleteByAccountAggregateBusinessOperation : IBusinessOperation
    {
        public AccountRegisterDeleteByAccountAggregateBusinessOperation(int[] accountIds)
        {
            AccountIds = accountIds;
        }

        public int[] AccountIds { get; }
    }
}
