using VALNEVIK.Huxley.API.Operations;

namespace VALNEVIK.JalviBex.BusinessOperations
{
    /// <summary>
    /// Deletes the budgets of the given accounts.
    /// </summary>
    public class AccountBudgetDeleteByAccountAggregateBusinessOperation : IBusinessOperation
    {
        public AccountBudgetDeleteByAccountAggregateBusinessOperation(int[] accountIds)
        {
            AccountIds = accountIds;
        }

        public int[] AccountIds { get; }
    }
}
